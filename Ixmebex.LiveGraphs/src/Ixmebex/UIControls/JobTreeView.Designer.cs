using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.RCDInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class JobTreeView : UserControl
    {
        IUISubscriptionProxy m_IUISubscriptionProxy = null;
        private bool m_bJobLoaded = false;

        // The local tree representation of the job in the IPC
        Ixmebex.UID.BaseUIDTree m_JobUIDTree;

        public delegate void NodeChangedHandler(JobTreeNode node);
        public event NodeChangedHandler NodeSelectedEvent;

        private bool m_bShowJobEditingContextMenu = true;
        private bool m_bShowObservationNodes = true;
        private bool m_bShowSystemNode = true;
        private ImageProvider.ImageSize m_ImageSize = ImageProvider.ImageSize.Large;

        public JobTreeView()
        {
            InitializeComponent();

            if (!ProductSettings.SupportsERA)
            {
                m_SystemContextMenu.Items.Remove(addERAToolStripMenuItem);
            }

            if (!ProductSettings.SupportsRemoteControl)
            {
                m_ExternalControlContextMenu.Items.Remove(addRCDToolStripMenuItem);
            }

            bool bShowSignalTower = true;
            if (ProductSettings.IsRanger2USBL() || ProductSettings.IsRanger2OBC5G() || ProductSettings.IsRanger2OBC6G() || ProductSettings.IsRanger2MiniOrMicro())
            {
                bShowSignalTower = false;
            }

            bool bShowVehicleReferencePoints = ProductSettings.SupportsVehicleReferencePoints();

            if (ProductSettings.IsRanger2Survey())
            {
                bShowSignalTower = false;
            }

            if (!ProductSettings.SupportsPanPort)
            {
                m_ExternalControlContextMenu.Items.Remove(addPANToolStripMenuItem);
            }

            if (ProductSettings.IsRanger2MiniOrMicro())
            {
                if (ProductSettings.IsRanger2MiniWithESH())
                {
                    m_SystemContextMenu.Items.Remove(addNavControllerMenuItem);
                    m_SystemContextMenu.Items.Remove(addTODToolStripMenuItem);
                }
                if (ProductSettings.IsRanger2MiniWithNSH())
                {
                    m_SystemContextMenu.Items.Remove(addESHMenuItem);
                }
            }
            else
            {
                m_SystemContextMenu.Items.Remove(addESHMenuItem);
            }

            if (ProductSettings.IsRanger2Pro())
            {
                bShowSignalTower = false;
            }

            if (ProductSettings.SupportsMRAMS())
            {
                bShowSignalTower = true;
            }

            if (!bShowSignalTower)
            {
                m_SystemContextMenu.Items.Remove(addSignalTowerToolStripMenuItem);
            }

            if (!bShowVehicleReferencePoints)
            {
                m_SurfaceVesselContextMenu.Items.Remove(addSurfaceVesselVehicleReferencePointMenuItem);
                m_SubseaVesselContextMenu.Items.Remove(addSubseaVesselVehicleReferencePointMenuItem);
            }

            if (!ProductSettings.SupportsRemoteMonitoring)
            {
                m_ExternalControlContextMenu.Items.Remove(addSystemStatusToolStripMenuItem);
            }

            if (!ProductSettings.SupportsDeploymentMachine)
            {
                m_SurfaceVesselContextMenu.Items.Remove(addDeploymentMachineToolStripMenuItem);
            }

            m_TreeView.MouseDown += new MouseEventHandler(m_TreeView_MouseDown);
            m_TreeView.AfterSelect += new TreeViewEventHandler(m_TreeView_AfterSelect);
            m_TreeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(m_TreeView_NodeMouseClick);
            m_TreeView.AfterCollapse += new TreeViewEventHandler(m_TreeView_AfterCollapse);
            m_TreeView.AfterExpand += new TreeViewEventHandler(m_TreeView_AfterExpand);
        }

        public override Font Font
        {
            get { return m_TreeView.Font; }
            set { m_TreeView.Font = value; }
        }

        public ImageProvider.ImageSize ImageSize
        {
            get { return m_ImageSize; }
            set { m_ImageSize = value; }
        }

        public bool HideSelection
        {
            get { return m_TreeView.HideSelection; }
            set { m_TreeView.HideSelection = value; }
        }

        public bool ShowJobEditingContextMenu
        {
            get { return m_bShowJobEditingContextMenu; }
            set { m_bShowJobEditingContextMenu = value; }
        }

        public bool ShowObservationNodes
        {
            get { return m_bShowObservationNodes; }
            set { m_bShowObservationNodes = value; }
        }

        public bool ShowSystemNode
        {
            get { return m_bShowSystemNode; }
            set { m_bShowSystemNode = value; }
        }

        [Browsable(false)]
        public ImageList ImageList
        {
            get { return m_TreeView.ImageList; }
        }

        [Browsable(false)]
        public JobTreeNode SelectedJobTreeNode
        {
            get
            {
                JobTreeNode selectedNode = null;
                if (m_TreeView.SelectedNode != null && m_TreeView.SelectedNode is JobTreeNode)
                {
                    selectedNode = m_TreeView.SelectedNode as JobTreeNode;
                }
                return selectedNode;
            }
        }

        public ReferenceFrameUID SystemReferenceFrameUID
        {
            get
            {
                ReferenceFrameUID rfUID = null;
                foreach (TreeNode treeNode in m_TreeView.Nodes)
                {
                    JobTreeNode jobTreeNode = treeNode as JobTreeNode;
                    if (jobTreeNode.BaseUIDNode is SystemRootUIDNode)
                    {
                        rfUID = jobTreeNode.BaseUIDNode.TreeNodeUID as ReferenceFrameUID;
                    }
                }
                return rfUID;
            }
        }

        public ReferenceFrameUID MobileObjectsReferenceFrameUID
        {
            get
            {
                return null;
            }
        }

        public ReferenceFrameUID ArraysReferenceFrameUID
        {
            get
            {
                ReferenceFrameUID rfUID = null;
                foreach (TreeNode treeNode in m_TreeView.Nodes)
                {
                    JobTreeNode jobTreeNode = treeNode as JobTreeNode;
                    if (jobTreeNode.BaseUIDNode is ArraysRootUIDNode)
                    {
                        rfUID = jobTreeNode.BaseUIDNode.TreeNodeUID as ReferenceFrameUID;
                    }
                }
                return rfUID;
            }
        }

        public ReferenceFrameUID WayPointsReferenceFrameUID
        {
            get
            {
                ReferenceFrameUID rfUID = null;
                foreach (TreeNode treeNode in m_TreeView.Nodes)
                {
                    JobTreeNode jobTreeNode = treeNode as JobTreeNode;
                    if (jobTreeNode.BaseUIDNode is WayPointsRootUIDNode)
                    {
                        rfUID = jobTreeNode.BaseUIDNode.TreeNodeUID as ReferenceFrameUID;
                    }
                }
                return rfUID;
            }
        }

        public ReferenceFrameUID DepthThresholdsReferenceFrameUID
        {
            get
            {
                ReferenceFrameUID rfUID = null;
                foreach (TreeNode treeNode in m_TreeView.Nodes)
                {
                    JobTreeNode jobTreeNode = treeNode as JobTreeNode;
                    if (jobTreeNode.BaseUIDNode is DepthThresholdsRootUIDNode)
                    {
                        rfUID = jobTreeNode.BaseUIDNode.TreeNodeUID as ReferenceFrameUID;
                    }
                }
                return rfUID;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode treeNode = e.Node;
            if (treeNode != null && treeNode is JobTreeNode)
            {
                OnNodeSelected(treeNode as JobTreeNode);
                return;
            }
            OnNodeSelected(null);
        }

        private void m_TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            TreeNode clickedNode = e.Node;
            int indentLevels = e.Node.Level + 1;

            if (e.X < indentLevels * m_TreeView.Indent)
            {
                // Clicked on the expand/collapse glyph
                if (clickedNode.IsExpanded && clickedNode.Nodes.Count > 0)
                {
                    TreeNodeCollection siblings = clickedNode.Parent != null ? clickedNode.Parent.Nodes : m_TreeView.Nodes;
                    foreach (TreeNode sibling in siblings)
                    {
                        if (sibling != clickedNode)
                        {
                            sibling.Collapse(true);
                        }
                    }
                }
            }
            else if (!clickedNode.IsExpanded && clickedNode.Nodes.Count > 0)
            {
                TreeNodeCollection siblings = clickedNode.Parent != null ? clickedNode.Parent.Nodes : m_TreeView.Nodes;
                foreach (TreeNode sibling in siblings)
                {
                    sibling.Collapse(true);
                }
                clickedNode.Expand();
            }
        }

        private bool IsUILocked()
        {
            bool bLocked = SystemManager.UILockState.IsUILocked();
            if (bLocked)
            {
                MessageForm.ShowDialog(SystemManager.UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(Point), default(Size));
            }
            return bLocked;
        }

        private void m_TreeView_MouseDown(object sender, MouseEventArgs e)
        {
            bool bSelectNode = true;
            JobTreeNode jobTreeNode = m_TreeView.GetNodeAt(e.Location) as JobTreeNode;
            if (jobTreeNode == null)
            {
                return;
            }

            if (e.Button == MouseButtons.Right && !(jobTreeNode.BaseUIDNode.TreeNodeUID is RCDDeviceUID) && IsUILocked())
            {
                bSelectNode = false;
            }

            if (bSelectNode)
            {
                m_TreeView.SelectedNode = jobTreeNode;
                UpdateContextMenu(jobTreeNode);
            }
        }

        private void UpdateContextMenu(JobTreeNode jobTreeNode)
        {
            if (jobTreeNode == null)
            {
                return;
            }

            ReferenceFrameUID refFrameUid = jobTreeNode.BaseUIDNode.TreeNodeUID as ReferenceFrameUID;
            if (refFrameUid != null)
            {
                if (IsSurfaceVehicle(refFrameUid))
                {
                    UpdateSurfaceVessellMenuItems(refFrameUid);
                }
                if (IsSubseaVehicle(refFrameUid))
                {
                    UpdateSubseaVesselMenuItems(refFrameUid);
                }
            }
        }

        private bool IsSurfaceVehicle(ReferenceFrameUID uid)
        {
            return uid is SurfaceVesselReferenceFrameUID;
        }

        private bool IsSubseaVehicle(ReferenceFrameUID uid)
        {
            return !(uid is SurfaceVesselReferenceFrameUID) && uid is VehicleReferenceFrameUID;
        }

        private void UpdateSurfaceVessellMenuItems(ReferenceFrameUID refFrameUid)
        {
            if (refFrameUid == null)
            {
                return;
            }

            string reason = string.Empty;
            m_SurfaceVesselContextMenu.Items["AddBeaconToSurfaceVesselToolstripItem"].Enabled = true;
            m_SurfaceVesselContextMenu.Items["AddBeaconToSurfaceVesselToolstripItem"].ToolTipText = string.Empty;
            m_SurfaceVesselContextMenu.Items["AddTransceiverToSurfaceVesselToolstripItem"].Enabled = true;
            m_SurfaceVesselContextMenu.Items["AddTransceiverToSurfaceVesselToolstripItem"].ToolTipText = string.Empty;

            if (!m_IUISubscriptionProxy.CanAddDeviceToVehicle(refFrameUid, typeof(BeaconDeviceUID), ref reason))
            {
                m_SurfaceVesselContextMenu.Items["AddBeaconToSurfaceVesselToolstripItem"].Enabled = false;
                m_SurfaceVesselContextMenu.Items["AddBeaconToSurfaceVesselToolstripItem"].ToolTipText = reason;
                return;
            }

            if (!m_IUISubscriptionProxy.CanAddDeviceToVehicle(refFrameUid, typeof(TransceiverDeviceUID), ref reason))
            {
                m_SurfaceVesselContextMenu.Items["AddTransceiverToSurfaceVesselToolstripItem"].Enabled = false;
                m_SurfaceVesselContextMenu.Items["AddTransceiverToSurfaceVesselToolstripItem"].ToolTipText = reason;
            }
        }

        private void UpdateSubseaVesselMenuItems(ReferenceFrameUID refFrameUid)
        {
            if (refFrameUid == null)
            {
                return;
            }

            string reason = string.Empty;
            m_SubseaVesselContextMenu.Items["AddBeaconToSubseaVehicleToolStripItem"].Enabled = true;
            m_SubseaVesselContextMenu.Items["AddBeaconToSubseaVehicleToolStripItem"].ToolTipText = reason;
            m_SubseaVesselContextMenu.Items["AddTransceiverToSubseaVehicleToolStripItem"].Enabled = true;
            m_SubseaVesselContextMenu.Items["AddTransceiverToSubseaVehicleToolStripItem"].ToolTipText = reason;

            if (!m_IUISubscriptionProxy.CanAddDeviceToVehicle(refFrameUid, typeof(BeaconDeviceUID), ref reason))
            {
                m_SubseaVesselContextMenu.Items["AddBeaconToSubseaVehicleToolStripItem"].Enabled = false;
                m_SubseaVesselContextMenu.Items["AddBeaconToSubseaVehicleToolStripItem"].ToolTipText = reason;
                return;
            }

            if (!m_IUISubscriptionProxy.CanAddDeviceToVehicle(refFrameUid, typeof(TransceiverDeviceUID), ref reason))
            {
                m_SubseaVesselContextMenu.Items["AddTransceiverToSubseaVehicleToolStripItem"].Enabled = false;
                m_SubseaVesselContextMenu.Items["AddTransceiverToSubseaVehicleToolStripItem"].ToolTipText = reason;
            }
        }

        private void m_TreeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            (e.Node as JobTreeNode).BaseUIDNode.Expanded = true;
        }

        private void m_TreeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            (e.Node as JobTreeNode).BaseUIDNode.Expanded = false;
        }

        public void JobUIDTreeChangedHandler(object sender, BaseUIDTree tree)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new JobUIDTreeChangedDelegate(JobUIDTreeChangedHandler), new object[] { sender, tree });
                return;
            }

            if (m_bJobLoaded)
            {
                ReBuildTreeView(m_IUISubscriptionProxy.GetJobUIDTree());
            }
        }

        public void JobStateChangedHandler(object sender, bool bJobLoaded)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new JobStateChangedDelegate(JobStateChangedHandler), new object[] { sender, bJobLoaded });
                return;
            }

            m_bJobLoaded = bJobLoaded;
            if (m_bJobLoaded && m_IUISubscriptionProxy != null)
            {
                ReBuildTreeView(m_IUISubscriptionProxy.GetJobUIDTree());
                JobTreeNode mobilesNode = FindTreeViewNodeByUID(MobileObjectsReferenceFrameUID);
                m_TreeView.SelectedNode = mobilesNode;
                if (mobilesNode != null)
                {
                    mobilesNode.Expand();
                }
            }
        }

        private bool HaveReachedMaximumVehicleCount()
        {
            List<ReferenceFrameUID> vehicles = m_IUISubscriptionProxy.GetReferenceFramesByType(typeof(VehicleReferenceFrameUID));
            uint maxVehicles = ProductSettings.MaximumNumberOfVehiclesSupported();
            if (vehicles.Count < maxVehicles)
            {
                return false;
            }

            MessageForm.ShowDialog("The maximum allowable number of vehicles (" + maxVehicles.ToString() + ") have already been added", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(Point), default(Size));
            return true;
        }

        private void addDepthAlarmMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID newUID = m_IUISubscriptionProxy.CreateReferenceFrame(null, typeof(DepthThresholdReferenceFrameUID));
                m_IUISubscriptionProxy.LogUserTransaction("Add Depth Alarm", m_IUISubscriptionProxy.GetReferenceFrameName(newUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddVehicle(Type vehicleType, string transactionName)
        {
            try
            {
                if (HaveReachedMaximumVehicleCount())
                {
                    return;
                }
                ReferenceFrameUID newUID = m_IUISubscriptionProxy.CreateReferenceFrame(null, vehicleType);
                m_IUISubscriptionProxy.LogUserTransaction(transactionName, m_IUISubscriptionProxy.GetReferenceFrameName(newUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addRigMenuItem_Click(object sender, EventArgs e)
        {
            AddVehicle(typeof(RigReferenceFrameUID), "Add Rig");
        }

        private void addROVMenuItem_Click(object sender, EventArgs e)
        {
            AddVehicle(typeof(ROVReferenceFrameUID), "Add ROV");
        }

        private void addShipMenuItem_Click(object sender, EventArgs e)
        {
            AddVehicle(typeof(ShipReferenceFrameUID), "Add Ship");
        }

        private void addStructureMenuItem_Click(object sender, EventArgs e)
        {
            AddVehicle(typeof(StructureReferenceFrameUID), "Add Structure");
        }

        private void addAUVMenuItem_Click(object sender, EventArgs e)
        {
            AddVehicle(typeof(AUVReferenceFrameUID), "Add AUV");
        }

        private void addTowfishMenuItem_Click(object sender, EventArgs e)
        {
            AddVehicle(typeof(TowfishReferenceFrameUID), "Add Towfish");
        }

        private void addUSVMenuItem_Click(object sender, EventArgs e)
        {
            AddVehicle(typeof(USVReferenceFrameUID), "Add USV");
        }

        private void addMobileBeaconMenuItem_Click(object sender, EventArgs e)
        {
            m_IUISubscriptionProxy.LogUserTransaction("Add Beacon from context menu: ", "Invoking Add Beacon Wizard");
            m_IUISubscriptionProxy.InvokeBeaconTableWithAddBeaconWizard(null);
        }

        private void deleteVesselMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicle();
        }

        private void addBeaconToVesselMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID vesselUID = GetSelectedNode() as ReferenceFrameUID;
                m_IUISubscriptionProxy.InvokeBeaconTableWithAddBeaconWizard(vesselUID);
                m_IUISubscriptionProxy.LogUserTransaction("Add Beacon to Vessel: ", "Invoking AddBeaconWizard");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddDeviceToSelectedVehicle(Type deviceType)
        {
            try
            {
                ReferenceFrameUID vesselUID = GetSelectedNode() as ReferenceFrameUID;
                if (vesselUID is VehicleReferenceFrameUID)
                {
                    m_IUISubscriptionProxy.InvokeAddDeviceWindow(this.ParentForm, vesselUID, deviceType);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addPositionerMenuItem_Click(object sender, EventArgs e)
        {
            AddDeviceToSelectedVehicle(typeof(PositionDeviceUID));
        }

        private void addHeadingMenuItem_Click(object sender, EventArgs e)
        {
            AddDeviceToSelectedVehicle(typeof(HeadingDeviceUID));
        }

        private void addPitchRollMenuItem_Click(object sender, EventArgs e)
        {
            AddDeviceToSelectedVehicle(typeof(PitchRollDeviceUID));
        }

        private void addTransceiverMenuItem_Click(object sender, EventArgs e)
        {
            AddDeviceToSelectedVehicle(typeof(TransceiverDeviceUID));
        }

        private void addDepthToVesselMenuItem_Click(object sender, EventArgs e)
        {
            AddDeviceToSelectedVehicle(typeof(DepthDeviceUID));
        }

        private void addINSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID parentUID = GetSelectedNode() as ReferenceFrameUID;
                ReferenceFrameUID newUID = m_IUISubscriptionProxy.CreateReferenceFrame(parentUID, typeof(INSDeviceUID));
                m_IUISubscriptionProxy.LogUserTransaction("Add INS", m_IUISubscriptionProxy.GetReferenceFrameName(newUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addVehicleReferencePointMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID parentUID = GetSelectedNode() as ReferenceFrameUID;
                ReferenceFrameUID newUID = m_IUISubscriptionProxy.CreateReferenceFrame(parentUID, typeof(VehicleReferencePointReferenceFrameUID));
                m_IUISubscriptionProxy.LogUserTransaction("Add Reference Point", m_IUISubscriptionProxy.GetReferenceFrameName(newUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addControllerMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsNSHPresent())
                {
                    MessageForm.ShowDialog("You can not add another NSH to the system.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(Point), default(Size));
                }
                else
                {
                    ReferenceFrameUID parentUID = null;
                    ReferenceFrameUID newUID = m_IUISubscriptionProxy.CreateReferenceFrame(parentUID, typeof(NavControllerDeviceUID));
                    m_IUISubscriptionProxy.LogUserTransaction("Add NSH", m_IUISubscriptionProxy.GetReferenceFrameName(newUID));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addESHMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsNSHPresent())
                {
                    MessageForm.ShowDialog("You can not add another ESH to the system.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(Point), default(Size));
                }
                else
                {
                    ReferenceFrameUID parentUID = null;
                    ReferenceFrameUID newUID = m_IUISubscriptionProxy.CreateReferenceFrame(parentUID, typeof(NavControllerDeviceUID));
                    m_IUISubscriptionProxy.LogUserTransaction("Add ESH", m_IUISubscriptionProxy.GetReferenceFrameName(newUID));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void AddSystemDevice(Type deviceType)
        {
            try
            {
                ReferenceFrameUID parentUID = null;
                m_IUISubscriptionProxy.InvokeAddDeviceWindow(this.ParentForm, parentUID, deviceType);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addTODMenuItem_Click(object sender, EventArgs e)
        {
            AddSystemDevice(typeof(TODDeviceUID));
        }

        private void addPANToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSystemDevice(typeof(PANDeviceUID));
        }

        private void addRCDToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSystemDevice(typeof(RCDDeviceUID));
        }

        private void addSystemStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSystemDevice(typeof(SystemStatusDeviceUID));
        }

        private void addDeploymentMachineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddDeviceToSelectedVehicle(typeof(DeploymentMachineDeviceUID));
        }

        private void addALRToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSystemDevice(typeof(AlarmReportDeviceUID));
        }

        private void addGuidanceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID parentUID = GetSelectedNode() as ReferenceFrameUID;
                m_IUISubscriptionProxy.InvokeAddDeviceWindow(this.ParentForm, parentUID, typeof(GuidanceDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addERAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSystemDevice(typeof(ERA_DeviceUID));
        }

        private void addSoundVelocityDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSystemDevice(typeof(SoundSpeedDeviceUID));
        }

        private void addSignalTowerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddSystemDevice(typeof(SignalTowerDeviceUID));
        }

        private void deleteSoundVelocityMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteBeaconMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteHeadingMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteNavControllerMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteESHMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deletePitchRollMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteERAMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deletePositionerMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteTransceiverMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteTODMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deletePANMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteRCDMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteSystemStatusMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteDeploymentMachineMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteALRMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteRMBMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteGuidanceMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteINSMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteWayPointMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedWayPoint();
        }

        private void deleteDepthAlarmMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDepthAlarm();
        }

        private void deleteDepthMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteVehicleReferencePointMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void deleteSignalTowerMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedDevice();
        }

        private void OnNodeSelected(JobTreeNode node)
        {
            if (NodeSelectedEvent != null)
            {
                NodeSelectedEvent(node);
            }
        }

        public void Subscribe(IUISubscriptionProxy iSP)
        {
            SetTreeViewImageList();

            m_IUISubscriptionProxy = iSP;
            if (m_IUISubscriptionProxy != null)
            {
                m_IUISubscriptionProxy.SubscribeTo_JobUIDTreeChanged(new JobUIDTreeChangedDelegate(JobUIDTreeChangedHandler));
            }
            if (m_IUISubscriptionProxy != null)
            {
                m_IUISubscriptionProxy.SubscribeTo_JobStateChanged(new JobStateChangedDelegate(JobStateChangedHandler));
                JobStateChangedHandler(this, m_IUISubscriptionProxy.IsJobLoaded());
            }
        }

        public void UnSubscribe()
        {
            if (m_IUISubscriptionProxy != null)
            {
                m_IUISubscriptionProxy.UnSubscribeTo_JobUIDTreeChanged(new JobUIDTreeChangedDelegate(JobUIDTreeChangedHandler));
            }
            if (m_IUISubscriptionProxy != null)
            {
                m_IUISubscriptionProxy.UnSubscribeTo_JobStateChanged(new JobStateChangedDelegate(JobStateChangedHandler));
            }
        }

        public void SetTreeNodeTextColors(Color textColor)
        {
            SetTreeNodeTextColors(m_TreeView.Nodes, textColor);
        }

        public void SetSelectedNode(BaseUID rfUID)
        {
            m_TreeView.SelectedNode = FindTreeViewNodeByUID(rfUID);
        }

        public BaseUID GetSelectedNode()
        {
            BaseUID selectedUID = null;
            JobTreeNode jobTreeNode = m_TreeView.SelectedNode as JobTreeNode;
            if (jobTreeNode != null && jobTreeNode.BaseUIDNode.TreeNodeUID != null)
            {
                selectedUID = jobTreeNode.BaseUIDNode.TreeNodeUID;
            }
            return selectedUID;
        }

        private void ReBuildTreeView(BaseUIDTree replacementTree)
        {
            try
            {
                if (replacementTree == null || replacementTree.Root == null)
                {
                    return;
                }

                // Remember the current selection so it can be restored
                BaseUID selectedUID = null;
                if (m_TreeView.SelectedNode != null)
                {
                    JobTreeNode selectedNode = m_TreeView.SelectedNode as JobTreeNode;
                    if (selectedNode != null)
                    {
                        selectedUID = selectedNode.BaseUIDNode.TreeNodeUID;
                    }
                }

                m_JobUIDTree = replacementTree;
                try
                {
                    // Keep the local state (expanded flags) of the nodes shown so far
                    foreach (BaseUIDNode uidNode in m_JobUIDTree.FindNodesByTreeUIDType(typeof(BaseUID)))
                    {
                        JobTreeNode shownNode = FindTreeViewNodeByUID(uidNode.TreeNodeUID);
                        if (shownNode != null)
                        {
                            uidNode.Expanded = shownNode.BaseUIDNode.Expanded;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                if (!IsTreeViewSameAsJobUIDTree())
                {
                    m_TreeView.BeginUpdate();
                    m_TreeView.Nodes.Clear();

                    foreach (BaseUIDNode uidNode in m_JobUIDTree.Root.ChildUIDNodes)
                    {
                        try
                        {
                            bool bAddNode = false;
                            if (uidNode is SystemRootUIDNode)
                            {
                                if (m_bShowSystemNode)
                                {
                                    bAddNode = true;
                                }
                            }
                            else
                            {
                                bAddNode = true;
                            }

                            if (bAddNode)
                            {
                                JobTreeNode treeViewNode = CreateTreeViewNode(uidNode);
                                if (treeViewNode != null)
                                {
                                    m_TreeView.Nodes.Add(treeViewNode);
                                    AddNodesToTree(treeViewNode, uidNode.ChildUIDNodes);
                                    if (NodeShouldBeExpanded(uidNode))
                                    {
                                        treeViewNode.Expand();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                    }

                    m_TreeView.EndUpdate();

                    if (selectedUID != null)
                    {
                        try
                        {
                            JobTreeNode previousNode = FindTreeViewNodeByUID(selectedUID);
                            if (previousNode != null)
                            {
                                m_TreeView.SelectedNode = previousNode;
                            }
                            else
                            {
                                m_TreeView.SelectedNode = FindTreeViewNodeByUID(MobileObjectsReferenceFrameUID);
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                    }
                    else
                    {
                        try
                        {
                            m_TreeView.SelectedNode = FindTreeViewNodeByUID(MobileObjectsReferenceFrameUID);
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private bool IsTreeViewSameAsJobUIDTree()
        {
            bool bSame = true;
            try
            {
                int treeViewCount = m_TreeView.Nodes.Count;
                List<BaseUIDNode> uidNodes = m_JobUIDTree.Root.ChildUIDNodes;
                int uidCount = uidNodes.Count;
                if (treeViewCount == uidCount)
                {
                    for (int i = 0; i < treeViewCount; i++)
                    {
                        JobTreeNode treeViewNode = m_TreeView.Nodes[i] as JobTreeNode;
                        BaseUIDNode uidNode = uidNodes[i];
                        if (!treeViewNode.CompletelyEquals(uidNode))
                        {
                            bSame = false;
                            break;
                        }
                    }
                }
                else
                {
                    bSame = false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bSame;
        }

        private void AddNodesToTree(TreeNode parentTreeViewNode, List<BaseUIDNode> childUIDNodes)
        {
            if (parentTreeViewNode == null)
            {
                return;
            }

            try
            {
                foreach (BaseUIDNode uidNode in childUIDNodes)
                {
                    try
                    {
                        bool bAddNode = false;
                        if (uidNode is ReferenceFrameUIDNode)
                        {
                            bAddNode = true;
                        }
                        else if (m_bShowObservationNodes)
                        {
                            bAddNode = true;
                        }

                        if (bAddNode)
                        {
                            JobTreeNode treeViewNode = CreateTreeViewNode(uidNode);
                            if (treeViewNode != null)
                            {
                                parentTreeViewNode.Nodes.Add(treeViewNode);
                                AddNodesToTree(treeViewNode, uidNode.ChildUIDNodes);
                                if (NodeShouldBeExpanded(uidNode))
                                {
                                    treeViewNode.Expand();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private bool NodeShouldBeExpanded(BaseUIDNode parent)
        {
            bool bExpand = false;
            if (parent != null)
            {
                bExpand = parent.Expanded;
                if (parent is RootUIDNode)
                {
                    bExpand = true;
                }
            }
            return bExpand;
        }

        private JobTreeNode CreateTreeViewNode(BaseUIDNode uidNode)
        {
            JobTreeNode treeViewNode = null;
            try
            {
                treeViewNode = new JobTreeNode();
                treeViewNode.BaseUIDNode = uidNode;
                treeViewNode.Label = uidNode.Name;

                if (uidNode.TreeNodeUID is ReferenceFrameUID)
                {
                    ReferenceFrameUID rfUID = uidNode.TreeNodeUID as ReferenceFrameUID;
                    rfUID = GetUltimateChildObjectUID(rfUID);
                    IReferenceFrame referenceFrame = m_IUISubscriptionProxy.GetReferenceFrame(rfUID);
                    if (referenceFrame != null)
                    {
                        treeViewNode.Label = referenceFrame.GetName();
                    }
                }

                Color nodeTextColor = m_TreeView.ForeColor;
                int imageIndex = 0;
                GetImageAndColour(uidNode, out imageIndex, out nodeTextColor);
                treeViewNode.ForeColor = nodeTextColor;
                treeViewNode.ImageIndex = treeViewNode.SelectedImageIndex = imageIndex;

                if (m_bShowJobEditingContextMenu)
                {
                    treeViewNode.ContextMenuStrip = GetJobEditingContextMenu(uidNode);
                }
            }
            catch (Exception ex)
            {
                treeViewNode = null;
                WindowsEvent.Log(ex);
            }
            return treeViewNode;
        }

        private JobTreeNode FindTreeViewNodeByUID(BaseUID uidToFind)
        {
            return FindTreeViewNodeByUID(m_TreeView.Nodes, uidToFind);
        }

        private JobTreeNode FindTreeViewNodeByUID(TreeNodeCollection treeNodes, BaseUID uidToFind)
        {
            JobTreeNode foundNode = null;
            foreach (JobTreeNode jobTreeNode in treeNodes)
            {
                if (jobTreeNode.BaseUIDNode.TreeNodeUID == uidToFind)
                {
                    foundNode = jobTreeNode;
                    break;
                }

                JobTreeNode childNode = FindTreeViewNodeByUID(jobTreeNode.Nodes, uidToFind);
                if (childNode != null)
                {
                    foundNode = childNode;
                    break;
                }
            }
            return foundNode;
        }

        private void SetTreeNodeTextColors(TreeNodeCollection treeNodes, Color textColor)
        {
            foreach (TreeNode treeNode in treeNodes)
            {
                // Cloaked nodes keep their grey text
                if (treeNode.ImageIndex < 45 || (treeNode.ImageIndex >= 90 && treeNode.ImageIndex < 135))
                {
                    treeNode.ForeColor = textColor;
                }
                SetTreeNodeTextColors(treeNode.Nodes, textColor);
            }
        }

        private bool IsTransceiverPresent(ReferenceFrameUID vesselUID)
        {
            return m_IUISubscriptionProxy.GetDevicesByType(typeof(TransceiverDeviceUID)).Count > 0;
        }

        private bool IsNSHPresent()
        {
            return m_JobUIDTree.FindNodesByTreeUIDType(typeof(NavControllerDeviceUID)).Count > 0;
        }

        private bool IsLastRigOrShip(ReferenceFrameUID surfaceVesselUID)
        {
            List<BaseUIDNode> rigs = m_JobUIDTree.FindNodesByTreeUIDType(typeof(RigReferenceFrameUID));
            List<BaseUIDNode> ships = m_JobUIDTree.FindNodesByTreeUIDType(typeof(ShipReferenceFrameUID));
            List<BaseUIDNode> usvs = m_JobUIDTree.FindNodesByTreeUIDType(typeof(USVReferenceFrameUID));
            return surfaceVesselUID is SurfaceVesselReferenceFrameUID && rigs.Count + ships.Count + usvs.Count == 1;
        }

        private void DeleteSelectedVehicle()
        {
            ReferenceFrameUID vehicleUID = GetSelectedNode() as ReferenceFrameUID;
            if (vehicleUID != null)
            {
                if (IsLastRigOrShip(vehicleUID))
                {
                    MessageForm.ShowDialog("You can not delete this vessel.\r\nA Rig or Ship must always be in the job", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(Point), default(Size));
                    return;
                }

                bool bHasBeacon = false;
                foreach (ReferenceFrameUID childUID in m_IUISubscriptionProxy.GetReferenceFrame(vehicleUID).GetChildren())
                {
                    if (childUID is BeaconDeviceUID)
                    {
                        bHasBeacon = true;
                        break;
                    }
                }

                bool bDelete = true;
                if (bHasBeacon)
                {
                    bDelete = MessageForm.ShowDialog("This vehicle has at least one beacon attached.\r\nDo you want to proceed (beacon will be deleted as well) ?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, default(Point), default(Size)) == DialogResult.Yes;
                }

                if (bDelete)
                {
                    m_IUISubscriptionProxy.LogUserTransaction("Delete Vehicle", m_IUISubscriptionProxy.GetReferenceFrameName(vehicleUID));
                    m_IUISubscriptionProxy.DeleteReferenceFrame(vehicleUID);
                }
            }
        }

        private bool IsRemoteControlEnabled()
        {
            bool bEnabled = false;
            List<IDevice> rcdDevices = m_IUISubscriptionProxy.GetDevicesByType(typeof(RCDDeviceUID));
            if (rcdDevices.Count == 1)
            {
                IRCD rcd = rcdDevices[0] as IRCD;
                if (rcd != null)
                {
                    RCDProperties properties = rcd.GetRCDProperties();
                    if (properties != null)
                    {
                        bEnabled = properties.RCDExclusiveBehaviour;
                    }
                }
            }
            return bEnabled;
        }

        private void DeleteSelectedDevice()
        {
            ReferenceFrameUID deviceUID = GetSelectedNode() as ReferenceFrameUID;
            string deviceName = m_IUISubscriptionProxy.GetReferenceFrameName(deviceUID);
            if (deviceUID == null)
            {
                return;
            }

            if (deviceUID is BeaconDeviceUID && IsRemoteControlEnabled())
            {
                MessageForm.ShowDialog("This function is not available when Remote Control is enabled.\r\n\r\nTo disable Remote Control, go to the Remote Control page in the \r\n System Setup dialog, un-tick the Enable checkbox and press Apply.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(Point), default(Size));
                return;
            }

            if (deviceUID is BeaconDeviceUID || deviceUID is TransceiverDeviceUID || deviceUID is INSDeviceUID)
            {
                if (MessageForm.ShowDialog("Confirm deletion of \"" + deviceName + "\" ?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, default(Point), default(Size)) != DialogResult.Yes)
                {
                    return;
                }

                if (deviceUID is BeaconDeviceUID)
                {
                    bool bOfferDisable = false;
                    m_IUISubscriptionProxy.GetAvailableDevices(typeof(BeaconDeviceUID));
                    foreach (IDevice device in m_IUISubscriptionProxy.GetDeviceList())
                    {
                        if (device.UID == deviceUID)
                        {
                            IBeacon beacon = device as IBeacon;
                            if (beacon != null)
                            {
                                bool bNotType4Transceiver = true;
                                bool bNotType4Beacon = true;
                                try
                                {
                                    if (beacon.GetCurrentSettings().HasTelemetry && device.DeviceType != typeof(WSM6Plus))
                                    {
                                        if (beacon.TelemetryTransceiver != null)
                                        {
                                            if (beacon.TelemetryTransceiver.GetType4DeviceInterface() != null)
                                            {
                                                bNotType4Transceiver = false;
                                            }
                                            if (beacon.GetCurrentSettings() is IType4Properties)
                                            {
                                                bNotType4Beacon = false;
                                            }
                                            if ((bNotType4Transceiver && beacon.GetCurrentSettings().HasTelemetry && bNotType4Beacon && device.IsWorking)
                                                || (!bNotType4Transceiver && beacon.GetCurrentSettings().HasTelemetry && device.IsWorking))
                                            {
                                                bOfferDisable = true;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        bOfferDisable = false;
                                    }
                                }
                                catch
                                {
                                    bOfferDisable = false;
                                }
                            }
                        }
                    }

                    if (bOfferDisable)
                    {
                        if (MessageForm.ShowDialog("Disable " + deviceName + " first ?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, default(Point), default(Size)) == DialogResult.Yes)
                        {
                            m_IUISubscriptionProxy.LogUserTransaction("Delete Beacon (After Disable)", deviceName);
                            m_IUISubscriptionProxy.DisableAndDeleteBeacon(deviceUID);
                            return;
                        }
                    }

                    m_IUISubscriptionProxy.LogUserTransaction("Delete Beacon", deviceName);
                    m_IUISubscriptionProxy.DeleteReferenceFrame(deviceUID);
                }
                else if (deviceUID is TransceiverDeviceUID)
                {
                    m_IUISubscriptionProxy.LogUserTransaction("Delete Transceiver", deviceName);
                    m_IUISubscriptionProxy.DeleteReferenceFrame(deviceUID);
                }
                else if (deviceUID is INSDeviceUID)
                {
                    m_IUISubscriptionProxy.LogUserTransaction("Delete INS", deviceName);
                    m_IUISubscriptionProxy.DeleteReferenceFrame(deviceUID);
                }
            }
            else
            {
                m_IUISubscriptionProxy.LogUserTransaction("Delete Device", deviceName);
                m_IUISubscriptionProxy.DeleteReferenceFrame(deviceUID);
            }
        }

        private void DeleteSelectedWayPoint()
        {
            ReferenceFrameUID wayPointUID = GetSelectedNode() as ReferenceFrameUID;
            if (wayPointUID != null && !(wayPointUID is DPRefWayPointReferenceFrameUID))
            {
                m_IUISubscriptionProxy.LogUserTransaction("Delete WayPoint", m_IUISubscriptionProxy.GetReferenceFrameName(wayPointUID));
                m_IUISubscriptionProxy.DeleteReferenceFrame(wayPointUID);
                return;
            }

            if (wayPointUID != null && wayPointUID is DPRefWayPointReferenceFrameUID)
            {
                MessageForm.ShowDialog("The DP Reference Point can not be deleted.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, default(Point), default(Size));
            }
        }

        private void DeleteSelectedDepthAlarm()
        {
            ReferenceFrameUID depthAlarmUID = GetSelectedNode() as ReferenceFrameUID;
            if (depthAlarmUID != null)
            {
                m_IUISubscriptionProxy.LogUserTransaction("Delete Depth Alarm", m_IUISubscriptionProxy.GetReferenceFrameName(depthAlarmUID));
                m_IUISubscriptionProxy.DeleteReferenceFrame(depthAlarmUID);
            }
        }

        private ContextMenuStrip GetJobEditingContextMenu(BaseUIDNode uidNode)
        {
            ContextMenuStrip contextMenu = null;
            if (uidNode == null)
            {
                return contextMenu;
            }

            try
            {
                if (uidNode is MobilesRootUIDNode)
                {
                    contextMenu = GetMobileObjectsContextMenu();
                }
                else if (uidNode is SystemRootUIDNode)
                {
                    contextMenu = m_SystemContextMenu;
                }
                else if (uidNode is ExternalControlRootUIDNode)
                {
                    contextMenu = m_ExternalControlContextMenu;
                }
                else if (uidNode is ArraysRootUIDNode)
                {
                    contextMenu = m_ArraysContextMenu;
                }
                else if (uidNode is WayPointsRootUIDNode)
                {
                    contextMenu = m_WayPointsContextMenu;
                }
                else if (uidNode is DepthThresholdsRootUIDNode)
                {
                    contextMenu = m_DepthThresholdsContextMenu;
                }
                else if (uidNode is TrackerRootUIDNode)
                {
                    contextMenu = null;
                }
                else if (uidNode is ReferenceFrameUIDNode)
                {
                    ReferenceFrameUID rfUID = uidNode.TreeNodeUID as ReferenceFrameUID;
                    if (rfUID is WorldReferenceFrameUID)
                    {
                        contextMenu = null;
                    }
                    else if (rfUID is ArrayReferenceFrameUID)
                    {
                        contextMenu = m_ArrayContextMenu;
                    }
                    else if (rfUID is SurfaceVesselReferenceFrameUID)
                    {
                        contextMenu = m_SurfaceVesselContextMenu;
                    }
                    else if (rfUID is VehicleReferenceFrameUID)
                    {
                        contextMenu = m_SubseaVesselContextMenu;
                    }
                    else if (rfUID is BeaconDeviceUID)
                    {
                        contextMenu = m_BeaconContextMenu;
                    }
                    else if (rfUID is SignalTowerDeviceUID)
                    {
                        contextMenu = m_SignalTowerContextMenu;
                    }
                    else if (rfUID is TransceiverDeviceUID)
                    {
                        contextMenu = m_TransceiverContextMenu;
                    }
                    else if (rfUID is PositionDeviceUID)
                    {
                        contextMenu = m_PositionerContextMenu;
                    }
                    else if (rfUID is PitchRollDeviceUID)
                    {
                        contextMenu = m_PitchRollContextMenu;
                    }
                    else if (rfUID is ERA_DeviceUID)
                    {
                        contextMenu = m_ERAContextMenu;
                    }
                    else if (rfUID is HeadingDeviceUID)
                    {
                        contextMenu = m_HeadingContextMenu;
                    }
                    else if (rfUID is NavControllerDeviceUID)
                    {
                        contextMenu = m_NavControllerContextMenu;
                    }
                    else if (rfUID is TODDeviceUID)
                    {
                        contextMenu = m_TODContextMenu;
                    }
                    else if (rfUID is PANDeviceUID)
                    {
                        contextMenu = m_PANContextMenu;
                    }
                    else if (rfUID is RCDDeviceUID)
                    {
                        contextMenu = m_RCDContextMenu;
                    }
                    else if (rfUID is SystemStatusDeviceUID)
                    {
                        contextMenu = m_SystemStatusContextMenu;
                    }
                    else if (rfUID is AlarmReportDeviceUID)
                    {
                        contextMenu = m_ALRContextMenu;
                    }
                    else if (rfUID is GuidanceDeviceUID)
                    {
                        contextMenu = m_GuidanceContextMenu;
                    }
                    else if (rfUID is DeploymentMachineDeviceUID)
                    {
                        contextMenu = m_DeploymentMachineContextMenu;
                    }
                    else if (rfUID is WayPointReferenceFrameUID)
                    {
                        contextMenu = m_WayPointContextMenu;
                    }
                    else if (rfUID is DepthThresholdReferenceFrameUID)
                    {
                        contextMenu = m_DepthThresholdContextMenu;
                    }
                    else if (rfUID is INSDeviceUID)
                    {
                        contextMenu = m_INSContextMenu;
                    }
                    else if (rfUID is DepthDeviceUID)
                    {
                        contextMenu = m_DepthContextMenu;
                    }
                    else if (rfUID is SoundSpeedDeviceUID)
                    {
                        contextMenu = m_SoundVelocityContextMenu;
                    }
                    else if (rfUID is VehicleReferencePointReferenceFrameUID)
                    {
                        contextMenu = m_VehicleReferencePointContextMenu;
                    }
                }
                else if (uidNode is ObservationGroupUIDNode)
                {
                    contextMenu = null;
                }
                else if (uidNode is ObservationUIDNode)
                {
                    contextMenu = null;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return contextMenu;
        }

        private ContextMenuStrip GetMobileObjectsContextMenu()
        {
            if (ProductSettings.MaximumNumberOfVehiclesSupported() > 1u)
            {
                return m_MobileObjectsContextMenu;
            }
            return m_MobileObjectsNoVehiclesContextMenu;
        }

        private void GetImageAndColour(BaseUIDNode uidNode, out int imageIndex, out Color nodeTextColor)
        {
            nodeTextColor = m_TreeView.ForeColor;
            imageIndex = 0;

            if (uidNode is MobilesRootUIDNode)
            {
                imageIndex = 2;
                return;
            }
            if (uidNode is SystemRootUIDNode)
            {
                imageIndex = 29;
                return;
            }
            if (uidNode is ExternalControlRootUIDNode)
            {
                imageIndex = 42;
                return;
            }
            if (uidNode is WayPointsRootUIDNode)
            {
                imageIndex = 23;
                return;
            }
            if (uidNode is DepthThresholdsRootUIDNode)
            {
                imageIndex = 39;
                return;
            }
            if (uidNode is ArraysRootUIDNode)
            {
                imageIndex = 3;
                return;
            }
            if (uidNode is TrackerRootUIDNode)
            {
                imageIndex = 21;
                return;
            }

            if (uidNode is ReferenceFrameUIDNode)
            {
                ReferenceFrameUID rfUID = uidNode.TreeNodeUID as ReferenceFrameUID;
                imageIndex = (int)GetImageTypeForReferenceFrameUID(rfUID);
                if (uidNode.Cloaked)
                {
                    imageIndex = imageIndex + 45;
                    nodeTextColor = Color.Gray;
                }
            }
            else if (uidNode is ObservationGroupUIDNode)
            {
                int observationOffset = 90;
                ReferenceFrameUID parentUID = uidNode.ParentTreeNodeUID as ReferenceFrameUID;
                imageIndex = observationOffset + (int)GetImageTypeForReferenceFrameUID(parentUID);
                if (uidNode.Cloaked)
                {
                    imageIndex = imageIndex + 45;
                    nodeTextColor = Color.Gray;
                }
            }
            else if (uidNode is ObservationUIDNode)
            {
                int observationOffset = 90;
                ReferenceFrameUID ownerUID = null;
                BaseUIDNode parentNode = m_JobUIDTree.FindNodeByTreeUID(uidNode.ParentTreeNodeUID);
                if (parentNode is ObservationGroupUIDNode)
                {
                    ownerUID = parentNode.ParentTreeNodeUID as ReferenceFrameUID;
                }
                else if (parentNode is ReferenceFrameUIDNode)
                {
                    ownerUID = parentNode.TreeNodeUID as ReferenceFrameUID;
                }
                else
                {
                    ownerUID = null;
                }

                imageIndex = observationOffset + (int)GetImageTypeForReferenceFrameUID(ownerUID);
                if (uidNode.Cloaked)
                {
                    imageIndex = imageIndex + 45;
                    nodeTextColor = Color.Gray;
                }
            }
        }

        private ReferenceFrameUID GetUltimateChildObjectUID(ReferenceFrameUID deviceUID)
        {
            ReferenceFrameUID ultimateUID = deviceUID;
            if (deviceUID is INSDeviceUID || deviceUID is ScoutAHRSDeviceUID)
            {
                IReferenceFrame referenceFrame = m_IUISubscriptionProxy.GetReferenceFrame(deviceUID);
                if (referenceFrame != null)
                {
                    foreach (ReferenceFrameUID childUID in referenceFrame.GetChildren())
                    {
                        if (childUID is TransceiverDeviceUID)
                        {
                            ultimateUID = childUID;
                            break;
                        }
                    }
                }
            }
            return ultimateUID;
        }

        private ImageProvider.ImageType GetImageTypeForReferenceFrameUID(ReferenceFrameUID rfUID)
        {
            ImageProvider.ImageType imageType = ImageProvider.ImageType.None;
            rfUID = GetUltimateChildObjectUID(rfUID);

            if (rfUID is WorldReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.World;
            }
            else if (rfUID is ArrayReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Array;
            }
            else if (rfUID is RigReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Rig;
            }
            else if (rfUID is ShipReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Ship;
            }
            else if (rfUID is ROVReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.ROV;
            }
            else if (rfUID is StructureReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Structure;
            }
            else if (rfUID is AUVReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.AUV;
            }
            else if (rfUID is TowfishReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Towfish;
            }
            else if (rfUID is USVReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.USV;
            }
            else if (rfUID is BeaconDeviceUID)
            {
                imageType = ImageProvider.ImageType.Beacon;
            }
            else if (rfUID is TransceiverDeviceUID)
            {
                imageType = ImageProvider.ImageType.Transceiver;
            }
            else if (rfUID is PositionDeviceUID)
            {
                imageType = ImageProvider.ImageType.Position;
            }
            else if (rfUID is ScoutAHRSDeviceUID)
            {
                imageType = ImageProvider.ImageType.Transceiver;
            }
            else if (rfUID is PitchRollDeviceUID)
            {
                imageType = ImageProvider.ImageType.PitchRoll;
            }
            else if (rfUID is ERA_DeviceUID)
            {
                imageType = ImageProvider.ImageType.ERA;
            }
            else if (rfUID is HeadingDeviceUID)
            {
                imageType = ImageProvider.ImageType.Heading;
            }
            else if (rfUID is TODDeviceUID)
            {
                imageType = ImageProvider.ImageType.TOD;
            }
            else if (rfUID is RCDDeviceUID)
            {
                imageType = ImageProvider.ImageType.RCD;
            }
            else if (rfUID is SystemStatusDeviceUID)
            {
                imageType = ImageProvider.ImageType.SystemStatus;
            }
            else if (rfUID is AlarmReportDeviceUID)
            {
                imageType = ImageProvider.ImageType.AlarmReport;
            }
            else if (rfUID is GuidanceDeviceUID)
            {
                imageType = ImageProvider.ImageType.Guidance;
            }
            else if (rfUID is DeploymentMachineDeviceUID)
            {
                imageType = ImageProvider.ImageType.DeploymentMachine;
            }
            else if (rfUID is SignalTowerDeviceUID)
            {
                imageType = ImageProvider.ImageType.SignalTower;
            }
            else if (rfUID is SoundSpeedDeviceUID)
            {
                imageType = ImageProvider.ImageType.SoundSpeed;
            }
            else if (rfUID is NavControllerDeviceUID)
            {
                imageType = ImageProvider.ImageType.NavController;
            }
            else if (rfUID is PANDeviceUID)
            {
                imageType = ImageProvider.ImageType.PAN;
            }
            else if (rfUID is INSDeviceUID)
            {
                imageType = ImageProvider.ImageType.INS;
            }
            else if (rfUID is DepthDeviceUID)
            {
                imageType = ImageProvider.ImageType.Depth;
            }
            else if (rfUID is WayPointReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.WayPoint;
            }
            else if (rfUID is DepthThresholdReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.DepthThreshold;
            }
            else if (rfUID is VehicleReferencePointReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.VehicleReferencePoint;
            }
            else
            {
                imageType = ImageProvider.ImageType.None;
            }
            return imageType;
        }

        private void SetTreeViewImageList()
        {
            ImageList jobImages = ImageProvider.GetJobImageList(m_ImageSize);

            m_TreeView.ImageList = new ImageList();
            m_TreeView.ImageList.Images.Clear();
            m_TreeView.ImageList.ImageSize = jobImages.ImageSize;
            m_TreeView.ImageList.ColorDepth = ColorDepth.Depth32Bit;

            foreach (Image image in jobImages.Images)
            {
                m_TreeView.ImageList.Images.Add(image);
            }

            // Observation images: the small job image overlaid on the data trace image
            ImageList smallImages = ImageProvider.GetJobImageList(ImageProvider.ImageSize.Small);
            for (int i = 0; i < 45; i++)
            {
                Image smallImage = smallImages.Images[i];
                Image combinedImage = ImageProvider.AddImageBToToTopLeftOfImageA(ImageProvider.GetDataTraceImage(m_ImageSize, false), smallImage, 0.75f);
                m_TreeView.ImageList.Images.Add(combinedImage);
            }
            for (int i = 45; i < 90; i++)
            {
                Image smallImage = smallImages.Images[i];
                Image combinedImage = ImageProvider.AddImageBToToTopLeftOfImageA(ImageProvider.GetDataTraceImage(m_ImageSize, true), smallImage, 0.75f);
                m_TreeView.ImageList.Images.Add(combinedImage);
            }

            m_TreeView.ItemHeight = m_TreeView.ImageList.ImageSize.Height + 4;
        }

        private void UnSubscribeLocal()
        {
        }

		#region Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        protected TreeView m_TreeView;

        private ContextMenuStrip m_ArraysContextMenu;

        private ContextMenuStrip m_WayPointsContextMenu;

        private ContextMenuStrip m_NavControllerContextMenu;
        private ToolStripMenuItem deleteNavControllerMenuItem;
        private ContextMenuStrip m_ESHContextMenu;
        private ToolStripMenuItem deleteESHMenuItem;
        private ContextMenuStrip m_BeaconContextMenu;
        private ToolStripMenuItem deleteBeaconMenuItem;
        private ContextMenuStrip m_TODContextMenu;
        private ToolStripMenuItem deleteTODMenuItem;
        private ContextMenuStrip m_PitchRollContextMenu;
        private ContextMenuStrip m_ERAContextMenu;
        private ToolStripMenuItem deletePitchRollMenuItem;
        private ToolStripMenuItem deleteERAMenuItem;

        private ToolStripMenuItem addNavControllerMenuItem;
        private ToolStripMenuItem addESHMenuItem;
        private ToolStripMenuItem addTODToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;

        private ContextMenuStrip m_ArrayContextMenu;

        private ContextMenuStrip m_TransceiverContextMenu;
        private ToolStripMenuItem deleteTransceiverMenuItem;
        private ContextMenuStrip m_MobileObjectsContextMenu;
        private ContextMenuStrip m_MobileObjectsNoVehiclesContextMenu;
        private ContextMenuStrip m_SystemContextMenu;
        private ContextMenuStrip m_ExternalControlContextMenu;
        private ToolStripMenuItem addRigMenuItem;
        private ToolStripMenuItem addShipMenuItem;
        private ToolStripMenuItem addROVMenuItem;
        private ToolStripMenuItem addStructureMenuItem;
        private ToolStripMenuItem addAUVMenuItem;
        private ToolStripMenuItem addTowfishMenuItem;
        private ToolStripMenuItem addUSVMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem AddBeaconToSubseaVehicleToolStripItem;
        private ToolStripMenuItem addMobileBeaconMenuItem;
        private ToolStripMenuItem addMobileBeaconMenuItem2;
        private ContextMenuStrip m_PositionerContextMenu;
        private ToolStripMenuItem deletePositionerMenuItem;
        private ContextMenuStrip m_HeadingContextMenu;
        private ToolStripMenuItem deleteHeadingMenuItem;
        private ToolStripMenuItem addPANToolStripMenuItem;
        private ToolStripMenuItem addRCDToolStripMenuItem;
        private ToolStripMenuItem addERAToolStripMenuItem;
        private ContextMenuStrip m_PANContextMenu;
        private ContextMenuStrip m_RCDContextMenu;
        private ToolStripMenuItem deletePANMenuItem;
        private ToolStripMenuItem deleteRCDMenuItem;
        private ContextMenuStrip m_SystemStatusContextMenu;
        private ToolStripMenuItem addSystemStatusToolStripMenuItem;
        private ToolStripMenuItem deleteSystemStatusMenuItem;
        private ContextMenuStrip m_ALRContextMenu;
        private ToolStripMenuItem addALRToolStripMenuItem;
        private ToolStripMenuItem deleteALRMenuItem;
        private ContextMenuStrip m_GuidanceContextMenu;
        private ToolStripMenuItem addGuidanceToolStripMenuItem;
        private ToolStripMenuItem deleteBWCMenuItem;
        private ContextMenuStrip m_DeploymentMachineContextMenu;
        private ToolStripMenuItem addDeploymentMachineToolStripMenuItem;
        private ToolStripMenuItem deleteDeploymentMachineMenuItem;
        private ContextMenuStrip m_WayPointContextMenu;
        private ToolStripMenuItem deleteWayPointMenuItem;
        private ContextMenuStrip m_INSContextMenu;
        private ToolStripMenuItem deleteINSMenuItem;
        private ToolStripMenuItem deleteSoundVelocityMenuItem;
        private ContextMenuStrip m_DepthContextMenu;
        private ToolStripMenuItem toolStripMenuItem2;
        private ContextMenuStrip m_SignalTowerContextMenu;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolStripMenuItem addSignalTowerToolStripMenuItem;
        private ToolStripMenuItem addSoundVelocityDeviceToolStripMenuItem;
        private ContextMenuStrip m_SoundVelocityContextMenu;
        private ToolStripMenuItem toolStripMenuItem3;
        private ToolStripMenuItem AddTransceiverToSurfaceVesselToolstripItem;
        private ToolStripMenuItem addSurfaceVesselDepthToVesselMenuItem;
        private ToolStripMenuItem addSurfaceVesselPositionerMenuItem;
        private ToolStripMenuItem addSurfaceVesselPitchRollMenuItem;
        private ToolStripMenuItem addSurfaceVesselHeadingMenuItem;
        private ToolStripSeparator toolSurfaceVesselStripSeparator1;
        private ToolStripMenuItem deleteSurfaceVesselVesselMenuItem;

        private ToolStripMenuItem AddTransceiverToSubseaVehicleToolStripItem;
        private ToolStripMenuItem addSubseaVesselDepthToVesselMenuItem;
        private ToolStripMenuItem addSubseaVesselPositionerMenuItem;
        private ToolStripMenuItem addSubseaVesselPitchRollMenuItem;
        private ToolStripMenuItem addSubseaVesselHeadingMenuItem;
        private ToolStripSeparator toolSubseaVesselStripSeparator1;
        private ToolStripMenuItem deleteSubseaVesselVesselMenuItem;

        private ContextMenuStrip m_SurfaceVesselContextMenu;

        private ContextMenuStrip m_SubseaVesselContextMenu;
        private ToolStripMenuItem addSubseaVesselVehicleReferencePointMenuItem;
        private ToolStripMenuItem addSurfaceVesselVehicleReferencePointMenuItem;
        private ContextMenuStrip m_VehicleReferencePointContextMenu;
        private ToolStripMenuItem deleteVehicleReferencePointMenuItem;
        private ContextMenuStrip m_MobileObjectsNoCreateBeaconContextMenu;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripMenuItem toolStripMenuItem10;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem AddBeaconToSurfaceVesselToolStripItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ContextMenuStrip m_DepthThresholdContextMenu;
        private ToolStripMenuItem toolStripMenuItem11;
        private ContextMenuStrip m_DepthThresholdsContextMenu;
        private ToolStripMenuItem addDepthAlarmToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator6;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                UnSubscribeLocal();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.addSubseaVesselPitchRollMenuItem = new ToolStripMenuItem();
            this.addSubseaVesselDepthToVesselMenuItem = new ToolStripMenuItem();
            this.addSubseaVesselPositionerMenuItem = new ToolStripMenuItem();
            this.addSubseaVesselHeadingMenuItem = new ToolStripMenuItem();
            this.AddTransceiverToSubseaVehicleToolStripItem = new ToolStripMenuItem();
            this.addSubseaVesselVehicleReferencePointMenuItem = new ToolStripMenuItem();
            this.toolSubseaVesselStripSeparator1 = new ToolStripSeparator();
            this.deleteSubseaVesselVesselMenuItem = new ToolStripMenuItem();
            this.addSurfaceVesselPitchRollMenuItem = new ToolStripMenuItem();
            this.addSurfaceVesselDepthToVesselMenuItem = new ToolStripMenuItem();
            this.addSurfaceVesselPositionerMenuItem = new ToolStripMenuItem();
            this.addSurfaceVesselHeadingMenuItem = new ToolStripMenuItem();
            this.AddTransceiverToSurfaceVesselToolstripItem = new ToolStripMenuItem();
            this.addSurfaceVesselVehicleReferencePointMenuItem = new ToolStripMenuItem();
            this.toolSurfaceVesselStripSeparator1 = new ToolStripSeparator();
            this.deleteSurfaceVesselVesselMenuItem = new ToolStripMenuItem();
            this.m_TreeView = new System.Windows.Forms.TreeView();
            this.m_SubseaVesselContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.AddBeaconToSubseaVehicleToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SurfaceVesselContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addDeploymentMachineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AddBeaconToSurfaceVesselToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ArraysContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_WayPointsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_NavControllerContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteNavControllerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ESHContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteESHMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_BeaconContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteBeaconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TODContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteTODMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PitchRollContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deletePitchRollMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ERAContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteERAMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.addNavControllerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addESHMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTODToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addPANToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addRCDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addSystemStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addALRToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addERAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addGuidanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ArrayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_TransceiverContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteTransceiverMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MobileObjectsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addRigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addShipMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addUSVMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.addAUVMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addROVMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addStructureMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTowfishMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.addMobileBeaconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MobileObjectsNoVehiclesContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addMobileBeaconMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SystemContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addSignalTowerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addSoundVelocityDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ExternalControlContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_PositionerContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deletePositionerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HeadingContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteHeadingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PANContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deletePANMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RCDContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteRCDMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SystemStatusContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteSystemStatusMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ALRContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteALRMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_GuidanceContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteBWCMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeploymentMachineContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteDeploymentMachineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_WayPointContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteWayPointMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_INSContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteINSMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteSoundVelocityMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DepthContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SignalTowerContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SoundVelocityContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_VehicleReferencePointContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteVehicleReferencePointMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MobileObjectsNoCreateBeaconContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DepthThresholdContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DepthThresholdsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addDepthAlarmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.m_SubseaVesselContextMenu.SuspendLayout();
            this.m_SurfaceVesselContextMenu.SuspendLayout();
            this.m_NavControllerContextMenu.SuspendLayout();
            this.m_ESHContextMenu.SuspendLayout();
            this.m_BeaconContextMenu.SuspendLayout();
            this.m_TODContextMenu.SuspendLayout();
            this.m_PitchRollContextMenu.SuspendLayout();
            this.m_ERAContextMenu.SuspendLayout();
            this.m_TransceiverContextMenu.SuspendLayout();
            this.m_MobileObjectsContextMenu.SuspendLayout();
            this.m_MobileObjectsNoVehiclesContextMenu.SuspendLayout();
            this.m_SystemContextMenu.SuspendLayout();
            this.m_ExternalControlContextMenu.SuspendLayout();
            this.m_PositionerContextMenu.SuspendLayout();
            this.m_HeadingContextMenu.SuspendLayout();
            this.m_PANContextMenu.SuspendLayout();
            this.m_RCDContextMenu.SuspendLayout();
            this.m_SystemStatusContextMenu.SuspendLayout();
            this.m_ALRContextMenu.SuspendLayout();
            this.m_GuidanceContextMenu.SuspendLayout();
            this.m_DeploymentMachineContextMenu.SuspendLayout();
            this.m_WayPointContextMenu.SuspendLayout();
            this.m_INSContextMenu.SuspendLayout();
            this.m_DepthContextMenu.SuspendLayout();
            this.m_SignalTowerContextMenu.SuspendLayout();
            this.m_SoundVelocityContextMenu.SuspendLayout();
            this.m_VehicleReferencePointContextMenu.SuspendLayout();
            this.m_MobileObjectsNoCreateBeaconContextMenu.SuspendLayout();
            this.m_DepthThresholdContextMenu.SuspendLayout();
            this.m_DepthThresholdsContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // addSubseaVesselPitchRollMenuItem
            // 
            this.addSubseaVesselPitchRollMenuItem.Name = "addSubseaVesselPitchRollMenuItem";
            this.addSubseaVesselPitchRollMenuItem.Size = new System.Drawing.Size(222, 24);
            this.addSubseaVesselPitchRollMenuItem.Text = "Add Attitude";
            this.addSubseaVesselPitchRollMenuItem.Click += new System.EventHandler(this.addPitchRollMenuItem_Click);
            // 
            // addSubseaVesselDepthToVesselMenuItem
            // 
            this.addSubseaVesselDepthToVesselMenuItem.Name = "addSubseaVesselDepthToVesselMenuItem";
            this.addSubseaVesselDepthToVesselMenuItem.Size = new System.Drawing.Size(222, 24);
            this.addSubseaVesselDepthToVesselMenuItem.Text = "Add Depth Sensor";
            this.addSubseaVesselDepthToVesselMenuItem.Click += new System.EventHandler(this.addDepthToVesselMenuItem_Click);
            // 
            // addSubseaVesselPositionerMenuItem
            // 
            this.addSubseaVesselPositionerMenuItem.Name = "addSubseaVesselPositionerMenuItem";
            this.addSubseaVesselPositionerMenuItem.Size = new System.Drawing.Size(222, 24);
            this.addSubseaVesselPositionerMenuItem.Text = "Add Position Input";
            this.addSubseaVesselPositionerMenuItem.Click += new System.EventHandler(this.addPositionerMenuItem_Click);
            // 
            // addSubseaVesselHeadingMenuItem
            // 
            this.addSubseaVesselHeadingMenuItem.Name = "addSubseaVesselHeadingMenuItem";
            this.addSubseaVesselHeadingMenuItem.Size = new System.Drawing.Size(222, 24);
            this.addSubseaVesselHeadingMenuItem.Text = "Add Heading";
            this.addSubseaVesselHeadingMenuItem.Click += new System.EventHandler(this.addHeadingMenuItem_Click);
            // 
            // AddTransceiverToSubseaVehicleToolStripItem
            // 
            this.AddTransceiverToSubseaVehicleToolStripItem.Name = "AddTransceiverToSubseaVehicleToolStripItem";
            this.AddTransceiverToSubseaVehicleToolStripItem.Size = new System.Drawing.Size(222, 24);
            this.AddTransceiverToSubseaVehicleToolStripItem.Text = "Add Transceiver";
            this.AddTransceiverToSubseaVehicleToolStripItem.Click += new System.EventHandler(this.addTransceiverMenuItem_Click);
            // 
            // addSubseaVesselVehicleReferencePointMenuItem
            // 
            this.addSubseaVesselVehicleReferencePointMenuItem.Name = "addSubseaVesselVehicleReferencePointMenuItem";
            this.addSubseaVesselVehicleReferencePointMenuItem.Size = new System.Drawing.Size(222, 24);
            this.addSubseaVesselVehicleReferencePointMenuItem.Text = "Add Reference Point";
            this.addSubseaVesselVehicleReferencePointMenuItem.Click += new System.EventHandler(this.addVehicleReferencePointMenuItem_Click);
            // 
            // toolSubseaVesselStripSeparator1
            // 
            this.toolSubseaVesselStripSeparator1.Name = "toolSubseaVesselStripSeparator1";
            this.toolSubseaVesselStripSeparator1.Size = new System.Drawing.Size(219, 6);
            // 
            // deleteSubseaVesselVesselMenuItem
            // 
            this.deleteSubseaVesselVesselMenuItem.Name = "deleteSubseaVesselVesselMenuItem";
            this.deleteSubseaVesselVesselMenuItem.Size = new System.Drawing.Size(222, 24);
            this.deleteSubseaVesselVesselMenuItem.Text = "Delete";
            this.deleteSubseaVesselVesselMenuItem.Click += new System.EventHandler(this.deleteVesselMenuItem_Click);
            // 
            // addSurfaceVesselPitchRollMenuItem
            // 
            this.addSurfaceVesselPitchRollMenuItem.Name = "addSurfaceVesselPitchRollMenuItem";
            this.addSurfaceVesselPitchRollMenuItem.Size = new System.Drawing.Size(259, 24);
            this.addSurfaceVesselPitchRollMenuItem.Text = "Add Attitude";
            this.addSurfaceVesselPitchRollMenuItem.Click += new System.EventHandler(this.addPitchRollMenuItem_Click);
            // 
            // addSurfaceVesselDepthToVesselMenuItem
            // 
            this.addSurfaceVesselDepthToVesselMenuItem.Name = "addSurfaceVesselDepthToVesselMenuItem";
            this.addSurfaceVesselDepthToVesselMenuItem.Size = new System.Drawing.Size(259, 24);
            this.addSurfaceVesselDepthToVesselMenuItem.Text = "Add Depth Sensor";
            this.addSurfaceVesselDepthToVesselMenuItem.Click += new System.EventHandler(this.addDepthToVesselMenuItem_Click);
            // 
            // addSurfaceVesselPositionerMenuItem
            // 
            this.addSurfaceVesselPositionerMenuItem.Name = "addSurfaceVesselPositionerMenuItem";
            this.addSurfaceVesselPositionerMenuItem.Size = new System.Drawing.Size(259, 24);
            this.addSurfaceVesselPositionerMenuItem.Text = "Add GNSS";
            this.addSurfaceVesselPositionerMenuItem.Click += new System.EventHandler(this.addPositionerMenuItem_Click);
            // 
            // addSurfaceVesselHeadingMenuItem
            // 
            this.addSurfaceVesselHeadingMenuItem.Name = "addSurfaceVesselHeadingMenuItem";
            this.addSurfaceVesselHeadingMenuItem.Size = new System.Drawing.Size(259, 24);
            this.addSurfaceVesselHeadingMenuItem.Text = "Add Heading";
            this.addSurfaceVesselHeadingMenuItem.Click += new System.EventHandler(this.addHeadingMenuItem_Click);
            // 
            // AddTransceiverToSurfaceVesselToolstripItem
            // 
            this.AddTransceiverToSurfaceVesselToolstripItem.Name = "AddTransceiverToSurfaceVesselToolstripItem";
            this.AddTransceiverToSurfaceVesselToolstripItem.Size = new System.Drawing.Size(259, 24);
            this.AddTransceiverToSurfaceVesselToolstripItem.Text = "Add Transceiver";
            this.AddTransceiverToSurfaceVesselToolstripItem.Click += new System.EventHandler(this.addTransceiverMenuItem_Click);
            // 
            // addSurfaceVesselVehicleReferencePointMenuItem
            // 
            this.addSurfaceVesselVehicleReferencePointMenuItem.Name = "addSurfaceVesselVehicleReferencePointMenuItem";
            this.addSurfaceVesselVehicleReferencePointMenuItem.Size = new System.Drawing.Size(259, 24);
            this.addSurfaceVesselVehicleReferencePointMenuItem.Text = "Add Reference Point";
            this.addSurfaceVesselVehicleReferencePointMenuItem.Click += new System.EventHandler(this.addVehicleReferencePointMenuItem_Click);
            // 
            // toolSurfaceVesselStripSeparator1
            // 
            this.toolSurfaceVesselStripSeparator1.Name = "toolSurfaceVesselStripSeparator1";
            this.toolSurfaceVesselStripSeparator1.Size = new System.Drawing.Size(256, 6);
            // 
            // deleteSurfaceVesselVesselMenuItem
            // 
            this.deleteSurfaceVesselVesselMenuItem.Name = "deleteSurfaceVesselVesselMenuItem";
            this.deleteSurfaceVesselVesselMenuItem.Size = new System.Drawing.Size(259, 24);
            this.deleteSurfaceVesselVesselMenuItem.Text = "Delete";
            this.deleteSurfaceVesselVesselMenuItem.Click += new System.EventHandler(this.deleteVesselMenuItem_Click);
            // 
            // m_TreeView
            // 
            this.m_TreeView.BackColor = System.Drawing.Color.Black;
            this.m_TreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TreeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TreeView.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TreeView.HideSelection = false;
            this.m_TreeView.ItemHeight = 36;
            this.m_TreeView.LineColor = System.Drawing.Color.SteelBlue;
            this.m_TreeView.Location = new System.Drawing.Point(0, 0);
            this.m_TreeView.Name = "m_TreeView";
            this.m_TreeView.Size = new System.Drawing.Size(320, 358);
            this.m_TreeView.TabIndex = 2;
            // 
            // m_SubseaVesselContextMenu
            // 
            this.m_SubseaVesselContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_SubseaVesselContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addSubseaVesselPitchRollMenuItem,
            this.addSubseaVesselDepthToVesselMenuItem,
            this.addSubseaVesselPositionerMenuItem,
            this.addSubseaVesselHeadingMenuItem,
            this.AddTransceiverToSubseaVehicleToolStripItem,
            this.addSubseaVesselVehicleReferencePointMenuItem,
            this.AddBeaconToSubseaVehicleToolStripItem,
            this.addGuidanceToolStripMenuItem,
            this.toolSubseaVesselStripSeparator1,
            this.deleteSubseaVesselVesselMenuItem});
            this.m_SubseaVesselContextMenu.Name = "m_SubseaVesselContextMenu";
            this.m_SubseaVesselContextMenu.Size = new System.Drawing.Size(223, 202);
            // 
            // AddBeaconToSubseaVehicleToolStripItem
            // 
            this.AddBeaconToSubseaVehicleToolStripItem.Name = "AddBeaconToSubseaVehicleToolStripItem";
            this.AddBeaconToSubseaVehicleToolStripItem.Size = new System.Drawing.Size(222, 24);
            this.AddBeaconToSubseaVehicleToolStripItem.Text = "Add Beacon";
            this.AddBeaconToSubseaVehicleToolStripItem.Click += new System.EventHandler(this.addBeaconToVesselMenuItem_Click);
            // 
            // m_SurfaceVesselContextMenu
            // 
            this.m_SurfaceVesselContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_SurfaceVesselContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addSurfaceVesselPitchRollMenuItem,
            this.addDeploymentMachineToolStripMenuItem,
            this.addSurfaceVesselDepthToVesselMenuItem,
            this.addSurfaceVesselPositionerMenuItem,
            this.addSurfaceVesselHeadingMenuItem,
            this.addSurfaceVesselVehicleReferencePointMenuItem,
            this.toolStripSeparator5,
            this.AddBeaconToSurfaceVesselToolStripItem,
            this.AddTransceiverToSurfaceVesselToolstripItem,
            this.toolSurfaceVesselStripSeparator1,
            this.addGuidanceToolStripMenuItem,
            this.toolStripSeparator6,
            this.deleteSurfaceVesselVesselMenuItem});
            this.m_SurfaceVesselContextMenu.Name = "m_SurfaceVesselContextMenu";
            this.m_SurfaceVesselContextMenu.Size = new System.Drawing.Size(260, 254);
            // 
            // addDeploymentMachineToolStripMenuItem
            // 
            this.addDeploymentMachineToolStripMenuItem.Name = "addDeploymentMachineToolStripMenuItem";
            this.addDeploymentMachineToolStripMenuItem.Size = new System.Drawing.Size(259, 24);
            this.addDeploymentMachineToolStripMenuItem.Text = "Add Deployment Machine";
            this.addDeploymentMachineToolStripMenuItem.Click += new System.EventHandler(this.addDeploymentMachineToolStripMenuItem_Click);
            // 
            // AddBeaconToSurfaceVesselToolStripItem
            // 
            this.AddBeaconToSurfaceVesselToolStripItem.Name = "AddBeaconToSurfaceVesselToolStripItem";
            this.AddBeaconToSurfaceVesselToolStripItem.Size = new System.Drawing.Size(259, 24);
            this.AddBeaconToSurfaceVesselToolStripItem.Text = "Add Beacon";
            this.AddBeaconToSurfaceVesselToolStripItem.Click += new System.EventHandler(this.addBeaconToVesselMenuItem_Click);
            // 
            // m_ArraysContextMenu
            // 
            this.m_ArraysContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_ArraysContextMenu.Name = "m_ArraysContextMenu";
            this.m_ArraysContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // m_WayPointsContextMenu
            // 
            this.m_WayPointsContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_WayPointsContextMenu.Name = "m_WayPointsContextMenu";
            this.m_WayPointsContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // m_NavControllerContextMenu
            // 
            this.m_NavControllerContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_NavControllerContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteNavControllerMenuItem});
            this.m_NavControllerContextMenu.Name = "m_NSHContextMenu";
            this.m_NavControllerContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteNavControllerMenuItem
            // 
            this.deleteNavControllerMenuItem.Name = "deleteNavControllerMenuItem";
            this.deleteNavControllerMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteNavControllerMenuItem.Text = "Delete";
            this.deleteNavControllerMenuItem.Click += new System.EventHandler(this.deleteNavControllerMenuItem_Click);
            // 
            // m_ESHContextMenu
            // 
            this.m_ESHContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_ESHContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteESHMenuItem});
            this.m_ESHContextMenu.Name = "m_ESHContextMenu";
            this.m_ESHContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteESHMenuItem
            // 
            this.deleteESHMenuItem.Name = "deleteESHMenuItem";
            this.deleteESHMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteESHMenuItem.Text = "Delete";
            this.deleteESHMenuItem.Click += new System.EventHandler(this.deleteESHMenuItem_Click);
            // 
            // m_BeaconContextMenu
            // 
            this.m_BeaconContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_BeaconContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteBeaconMenuItem});
            this.m_BeaconContextMenu.Name = "m_BeaconContextMenu";
            this.m_BeaconContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteBeaconMenuItem
            // 
            this.deleteBeaconMenuItem.Name = "deleteBeaconMenuItem";
            this.deleteBeaconMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteBeaconMenuItem.Text = "Delete";
            this.deleteBeaconMenuItem.Click += new System.EventHandler(this.deleteBeaconMenuItem_Click);
            // 
            // m_TODContextMenu
            // 
            this.m_TODContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_TODContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteTODMenuItem});
            this.m_TODContextMenu.Name = "m_HeadingContextMenu";
            this.m_TODContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteTODMenuItem
            // 
            this.deleteTODMenuItem.Name = "deleteTODMenuItem";
            this.deleteTODMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteTODMenuItem.Text = "Delete";
            this.deleteTODMenuItem.Click += new System.EventHandler(this.deleteTODMenuItem_Click);
            // 
            // m_PitchRollContextMenu
            // 
            this.m_PitchRollContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_PitchRollContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deletePitchRollMenuItem});
            this.m_PitchRollContextMenu.Name = "m_PitchRollContextMenu";
            this.m_PitchRollContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deletePitchRollMenuItem
            // 
            this.deletePitchRollMenuItem.Name = "deletePitchRollMenuItem";
            this.deletePitchRollMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deletePitchRollMenuItem.Text = "Delete";
            this.deletePitchRollMenuItem.Click += new System.EventHandler(this.deletePitchRollMenuItem_Click);
            // 
            // m_ERAContextMenu
            // 
            this.m_ERAContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_ERAContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteERAMenuItem});
            this.m_ERAContextMenu.Name = "m_ERAContextMenu";
            this.m_ERAContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteERAMenuItem
            // 
            this.deleteERAMenuItem.Name = "deleteERAMenuItem";
            this.deleteERAMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteERAMenuItem.Text = "Delete";
            this.deleteERAMenuItem.Click += new System.EventHandler(this.deleteERAMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(206, 6);
            // 
            // addNavControllerMenuItem
            // 
            this.addNavControllerMenuItem.Name = "addNavControllerMenuItem";
            this.addNavControllerMenuItem.Size = new System.Drawing.Size(205, 24);
            this.addNavControllerMenuItem.Text = "Add NSH";
            this.addNavControllerMenuItem.Click += new System.EventHandler(this.addControllerMenuItem_Click);
            // 
            // addESHMenuItem
            // 
            this.addESHMenuItem.Name = "addESHMenuItem";
            this.addESHMenuItem.Size = new System.Drawing.Size(205, 24);
            this.addESHMenuItem.Text = "Add ESH";
            this.addESHMenuItem.Click += new System.EventHandler(this.addESHMenuItem_Click);
            // 
            // addTODToolStripMenuItem
            // 
            this.addTODToolStripMenuItem.Name = "addTODToolStripMenuItem";
            this.addTODToolStripMenuItem.Size = new System.Drawing.Size(205, 24);
            this.addTODToolStripMenuItem.Text = "Add TOD";
            this.addTODToolStripMenuItem.Click += new System.EventHandler(this.addTODMenuItem_Click);
            // 
            // addPANToolStripMenuItem
            // 
            this.addPANToolStripMenuItem.Name = "addPANToolStripMenuItem";
            this.addPANToolStripMenuItem.Size = new System.Drawing.Size(223, 24);
            this.addPANToolStripMenuItem.Text = "Add PAN";
            this.addPANToolStripMenuItem.Click += new System.EventHandler(this.addPANToolStripMenuItem_Click);
            // 
            // addRCDToolStripMenuItem
            // 
            this.addRCDToolStripMenuItem.Name = "addRCDToolStripMenuItem";
            this.addRCDToolStripMenuItem.Size = new System.Drawing.Size(223, 24);
            this.addRCDToolStripMenuItem.Text = "Add Remote Control";
            this.addRCDToolStripMenuItem.Click += new System.EventHandler(this.addRCDToolStripMenuItem_Click);
            // 
            // addSystemStatusToolStripMenuItem
            // 
            this.addSystemStatusToolStripMenuItem.Name = "addSystemStatusToolStripMenuItem";
            this.addSystemStatusToolStripMenuItem.Size = new System.Drawing.Size(223, 24);
            this.addSystemStatusToolStripMenuItem.Text = "Add System Status";
            this.addSystemStatusToolStripMenuItem.Click += new System.EventHandler(this.addSystemStatusToolStripMenuItem_Click);
            // 
            // addALRToolStripMenuItem
            // 
            this.addALRToolStripMenuItem.Name = "addALRToolStripMenuItem";
            this.addALRToolStripMenuItem.Size = new System.Drawing.Size(223, 24);
            this.addALRToolStripMenuItem.Text = "Add Alarm Report";
            this.addALRToolStripMenuItem.Click += new System.EventHandler(this.addALRToolStripMenuItem_Click);
            // 
            // addGuidanceToolStripMenuItem
            // 
            this.addGuidanceToolStripMenuItem.Name = "addGuidanceToolStripMenuItem";
            this.addGuidanceToolStripMenuItem.Size = new System.Drawing.Size(223, 24);
            this.addGuidanceToolStripMenuItem.Text = "Add Guidance Report";
            this.addGuidanceToolStripMenuItem.Click += new System.EventHandler(this.addGuidanceToolStripMenuItem_Click);
            // 
            // addERAToolStripMenuItem
            // 
            this.addERAToolStripMenuItem.Name = "addERAToolStripMenuItem";
            this.addERAToolStripMenuItem.Size = new System.Drawing.Size(205, 24);
            this.addERAToolStripMenuItem.Text = "Add ERA";
            this.addERAToolStripMenuItem.Click += new System.EventHandler(this.addERAToolStripMenuItem_Click);
            // 
            // m_ArrayContextMenu
            // 
            this.m_ArrayContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_ArrayContextMenu.Name = "m_ArrayContextMenu";
            this.m_ArrayContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // m_TransceiverContextMenu
            // 
            this.m_TransceiverContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_TransceiverContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteTransceiverMenuItem});
            this.m_TransceiverContextMenu.Name = "m_TransceiverContextMenu";
            this.m_TransceiverContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteTransceiverMenuItem
            // 
            this.deleteTransceiverMenuItem.Name = "deleteTransceiverMenuItem";
            this.deleteTransceiverMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteTransceiverMenuItem.Text = "Delete";
            this.deleteTransceiverMenuItem.Click += new System.EventHandler(this.deleteTransceiverMenuItem_Click);
            // 
            // m_MobileObjectsContextMenu
            // 
            this.m_MobileObjectsContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_MobileObjectsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addRigMenuItem,
            this.addShipMenuItem,
            this.addUSVMenuItem,
            this.toolStripSeparator2,
            this.addAUVMenuItem,
            this.addROVMenuItem,
            this.addStructureMenuItem,
            this.addTowfishMenuItem,
            this.toolStripMenuItem1,
            this.addMobileBeaconMenuItem});
            this.m_MobileObjectsContextMenu.Name = "m_MobileObjectsContextMenu";
            this.m_MobileObjectsContextMenu.Size = new System.Drawing.Size(177, 208);
            // 
            // addRigMenuItem
            // 
            this.addRigMenuItem.Name = "addRigMenuItem";
            this.addRigMenuItem.Size = new System.Drawing.Size(176, 24);
            this.addRigMenuItem.Text = "Add Rig";
            this.addRigMenuItem.Click += new System.EventHandler(this.addRigMenuItem_Click);
            // 
            // addShipMenuItem
            // 
            this.addShipMenuItem.Name = "addShipMenuItem";
            this.addShipMenuItem.Size = new System.Drawing.Size(176, 24);
            this.addShipMenuItem.Text = "Add Ship";
            this.addShipMenuItem.Click += new System.EventHandler(this.addShipMenuItem_Click);
            // 
            // addUSVMenuItem
            // 
            this.addUSVMenuItem.Name = "addUSVMenuItem";
            this.addUSVMenuItem.Size = new System.Drawing.Size(176, 24);
            this.addUSVMenuItem.Text = "Add USV";
            this.addUSVMenuItem.Click += new System.EventHandler(this.addUSVMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(173, 6);
            // 
            // addAUVMenuItem
            // 
            this.addAUVMenuItem.Name = "addAUVMenuItem";
            this.addAUVMenuItem.Size = new System.Drawing.Size(176, 24);
            this.addAUVMenuItem.Text = "Add AUV";
            this.addAUVMenuItem.Click += new System.EventHandler(this.addAUVMenuItem_Click);
            // 
            // addROVMenuItem
            // 
            this.addROVMenuItem.Name = "addROVMenuItem";
            this.addROVMenuItem.Size = new System.Drawing.Size(176, 24);
            this.addROVMenuItem.Text = "Add ROV";
            this.addROVMenuItem.Click += new System.EventHandler(this.addROVMenuItem_Click);
            // 
            // addStructureMenuItem
            // 
            this.addStructureMenuItem.Name = "addStructureMenuItem";
            this.addStructureMenuItem.Size = new System.Drawing.Size(176, 24);
            this.addStructureMenuItem.Text = "Add Structure";
            this.addStructureMenuItem.Click += new System.EventHandler(this.addStructureMenuItem_Click);
            // 
            // addTowfishMenuItem
            // 
            this.addTowfishMenuItem.Name = "addTowfishMenuItem";
            this.addTowfishMenuItem.Size = new System.Drawing.Size(176, 24);
            this.addTowfishMenuItem.Text = "Add Towfish";
            this.addTowfishMenuItem.Click += new System.EventHandler(this.addTowfishMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(173, 6);
            // 
            // addMobileBeaconMenuItem
            // 
            this.addMobileBeaconMenuItem.Name = "addMobileBeaconMenuItem";
            this.addMobileBeaconMenuItem.Size = new System.Drawing.Size(176, 24);
            this.addMobileBeaconMenuItem.Text = "Add Beacon";
            this.addMobileBeaconMenuItem.Click += new System.EventHandler(this.addMobileBeaconMenuItem_Click);
            // 
            // m_MobileObjectsNoVehiclesContextMenu
            // 
            this.m_MobileObjectsNoVehiclesContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_MobileObjectsNoVehiclesContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addMobileBeaconMenuItem2});
            this.m_MobileObjectsNoVehiclesContextMenu.Name = "m_MobileObjectsNoVehiclesContextMenu";
            this.m_MobileObjectsNoVehiclesContextMenu.Size = new System.Drawing.Size(163, 28);
            // 
            // addMobileBeaconMenuItem2
            // 
            this.addMobileBeaconMenuItem2.Name = "addMobileBeaconMenuItem2";
            this.addMobileBeaconMenuItem2.Size = new System.Drawing.Size(162, 24);
            this.addMobileBeaconMenuItem2.Text = "Add Beacon";
            this.addMobileBeaconMenuItem2.Click += new System.EventHandler(this.addMobileBeaconMenuItem_Click);
            // 
            // m_SystemContextMenu
            // 
            this.m_SystemContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_SystemContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addNavControllerMenuItem,
            this.addESHMenuItem,
            this.addTODToolStripMenuItem,
            this.toolStripSeparator1,
            this.addERAToolStripMenuItem,
            this.addSignalTowerToolStripMenuItem,
            this.addSoundVelocityDeviceToolStripMenuItem});
            this.m_SystemContextMenu.Name = "m_SystemContextMenu";
            this.m_SystemContextMenu.Size = new System.Drawing.Size(206, 154);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(202, 6);
            // 
            // addSignalTowerToolStripMenuItem
            // 
            this.addSignalTowerToolStripMenuItem.Name = "addSignalTowerToolStripMenuItem";
            this.addSignalTowerToolStripMenuItem.Size = new System.Drawing.Size(205, 24);
            this.addSignalTowerToolStripMenuItem.Text = "Add Signal Tower";
            this.addSignalTowerToolStripMenuItem.Click += new System.EventHandler(this.addSignalTowerToolStripMenuItem_Click);
            // 
            // addSoundVelocityDeviceToolStripMenuItem
            // 
            this.addSoundVelocityDeviceToolStripMenuItem.Name = "addSoundVelocityDeviceToolStripMenuItem";
            this.addSoundVelocityDeviceToolStripMenuItem.Size = new System.Drawing.Size(205, 24);
            this.addSoundVelocityDeviceToolStripMenuItem.Text = "Add Sound Speed";
            this.addSoundVelocityDeviceToolStripMenuItem.Click += new System.EventHandler(this.addSoundVelocityDeviceToolStripMenuItem_Click);
            // 
            // m_ExternalControlContextMenu
            // 
            this.m_ExternalControlContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_ExternalControlContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addALRToolStripMenuItem,
            this.addPANToolStripMenuItem,
            this.addRCDToolStripMenuItem,
            this.addSystemStatusToolStripMenuItem});
            this.m_ExternalControlContextMenu.Name = "m_ExternalControlContextMenu";
            this.m_ExternalControlContextMenu.Size = new System.Drawing.Size(224, 100);
            // 
            // m_PositionerContextMenu
            // 
            this.m_PositionerContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_PositionerContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deletePositionerMenuItem});
            this.m_PositionerContextMenu.Name = "m_PositionerContextMenu";
            this.m_PositionerContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deletePositionerMenuItem
            // 
            this.deletePositionerMenuItem.Name = "deletePositionerMenuItem";
            this.deletePositionerMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deletePositionerMenuItem.Text = "Delete";
            this.deletePositionerMenuItem.Click += new System.EventHandler(this.deletePositionerMenuItem_Click);
            // 
            // m_HeadingContextMenu
            // 
            this.m_HeadingContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_HeadingContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteHeadingMenuItem});
            this.m_HeadingContextMenu.Name = "m_HeadingContextMenu";
            this.m_HeadingContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteHeadingMenuItem
            // 
            this.deleteHeadingMenuItem.Name = "deleteHeadingMenuItem";
            this.deleteHeadingMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteHeadingMenuItem.Text = "Delete";
            this.deleteHeadingMenuItem.Click += new System.EventHandler(this.deleteHeadingMenuItem_Click);
            // 
            // m_PANContextMenu
            // 
            this.m_PANContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_PANContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deletePANMenuItem});
            this.m_PANContextMenu.Name = "m_PANContextMenu";
            this.m_PANContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deletePANMenuItem
            // 
            this.deletePANMenuItem.Name = "deletePANMenuItem";
            this.deletePANMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deletePANMenuItem.Text = "Delete";
            this.deletePANMenuItem.Click += new System.EventHandler(this.deletePANMenuItem_Click);
            // 
            // m_RCDContextMenu
            // 
            this.m_RCDContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_RCDContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteRCDMenuItem});
            this.m_RCDContextMenu.Name = "m_RCDContextMenu";
            this.m_RCDContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteRCDMenuItem
            // 
            this.deleteRCDMenuItem.Name = "deleteRCDMenuItem";
            this.deleteRCDMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteRCDMenuItem.Text = "Delete";
            this.deleteRCDMenuItem.Click += new System.EventHandler(this.deleteRCDMenuItem_Click);
            // 
            // m_SystemStatusContextMenu
            // 
            this.m_SystemStatusContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_SystemStatusContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteSystemStatusMenuItem});
            this.m_SystemStatusContextMenu.Name = "m_SystemStatusContextMenu";
            this.m_SystemStatusContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteSystemStatusMenuItem
            // 
            this.deleteSystemStatusMenuItem.Name = "deleteSystemStatusMenuItem";
            this.deleteSystemStatusMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteSystemStatusMenuItem.Text = "Delete";
            this.deleteSystemStatusMenuItem.Click += new System.EventHandler(this.deleteSystemStatusMenuItem_Click);
            // 
            // m_ALRContextMenu
            // 
            this.m_ALRContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_ALRContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteALRMenuItem});
            this.m_ALRContextMenu.Name = "m_ALRContextMenu";
            this.m_ALRContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteALRMenuItem
            // 
            this.deleteALRMenuItem.Name = "deleteALRMenuItem";
            this.deleteALRMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteALRMenuItem.Text = "Delete";
            this.deleteALRMenuItem.Click += new System.EventHandler(this.deleteALRMenuItem_Click);
            // 
            // m_GuidanceContextMenu
            // 
            this.m_GuidanceContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_GuidanceContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteBWCMenuItem});
            this.m_GuidanceContextMenu.Name = "m_GuidanceContextMenu";
            this.m_GuidanceContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteBWCMenuItem
            // 
            this.deleteBWCMenuItem.Name = "deleteBWCMenuItem";
            this.deleteBWCMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteBWCMenuItem.Text = "Delete";
            this.deleteBWCMenuItem.Click += new System.EventHandler(this.deleteGuidanceMenuItem_Click);
            // 
            // m_DeploymentMachineContextMenu
            // 
            this.m_DeploymentMachineContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_DeploymentMachineContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteDeploymentMachineMenuItem});
            this.m_DeploymentMachineContextMenu.Name = "m_DeploymentMachineContextMenu";
            this.m_DeploymentMachineContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteDeploymentMachineMenuItem
            // 
            this.deleteDeploymentMachineMenuItem.Name = "deleteDeploymentMachineMenuItem";
            this.deleteDeploymentMachineMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteDeploymentMachineMenuItem.Text = "Delete";
            this.deleteDeploymentMachineMenuItem.Click += new System.EventHandler(this.deleteDeploymentMachineMenuItem_Click);
            // 
            // m_WayPointContextMenu
            // 
            this.m_WayPointContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_WayPointContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteWayPointMenuItem});
            this.m_WayPointContextMenu.Name = "m_WayPointContextMenu";
            this.m_WayPointContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteWayPointMenuItem
            // 
            this.deleteWayPointMenuItem.Name = "deleteWayPointMenuItem";
            this.deleteWayPointMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteWayPointMenuItem.Text = "Delete";
            this.deleteWayPointMenuItem.Click += new System.EventHandler(this.deleteWayPointMenuItem_Click);
            // 
            // m_INSContextMenu
            // 
            this.m_INSContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_INSContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteINSMenuItem});
            this.m_INSContextMenu.Name = "m_INSContextMenu";
            this.m_INSContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteINSMenuItem
            // 
            this.deleteINSMenuItem.Name = "deleteINSMenuItem";
            this.deleteINSMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteINSMenuItem.Text = "Delete";
            this.deleteINSMenuItem.Click += new System.EventHandler(this.deleteINSMenuItem_Click);
            // 
            // deleteSoundVelocityMenuItem
            // 
            this.deleteSoundVelocityMenuItem.Name = "deleteSoundVelocityMenuItem";
            this.deleteSoundVelocityMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // m_DepthContextMenu
            // 
            this.m_DepthContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_DepthContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2});
            this.m_DepthContextMenu.Name = "m_HeadingContextMenu";
            this.m_DepthContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(122, 24);
            this.toolStripMenuItem2.Text = "Delete";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.deleteDepthMenuItem_Click);
            // 
            // m_SignalTowerContextMenu
            // 
            this.m_SignalTowerContextMenu.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SignalTowerContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem});
            this.m_SignalTowerContextMenu.Name = "m_SignalTowerContextMenu";
            this.m_SignalTowerContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteSignalTowerMenuItem_Click);
            // 
            // m_SoundVelocityContextMenu
            // 
            this.m_SoundVelocityContextMenu.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SoundVelocityContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem3});
            this.m_SoundVelocityContextMenu.Name = "m_SignalTowerContextMenu";
            this.m_SoundVelocityContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(122, 24);
            this.toolStripMenuItem3.Text = "Delete";
            this.toolStripMenuItem3.Click += new System.EventHandler(this.deleteSoundVelocityMenuItem_Click);
            // 
            // m_VehicleReferencePointContextMenu
            // 
            this.m_VehicleReferencePointContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_VehicleReferencePointContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteVehicleReferencePointMenuItem});
            this.m_VehicleReferencePointContextMenu.Name = "m_BeaconContextMenu";
            this.m_VehicleReferencePointContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // deleteVehicleReferencePointMenuItem
            // 
            this.deleteVehicleReferencePointMenuItem.Name = "deleteVehicleReferencePointMenuItem";
            this.deleteVehicleReferencePointMenuItem.Size = new System.Drawing.Size(122, 24);
            this.deleteVehicleReferencePointMenuItem.Text = "Delete";
            this.deleteVehicleReferencePointMenuItem.Click += new System.EventHandler(this.deleteVehicleReferencePointMenuItem_Click);
            // 
            // m_MobileObjectsNoCreateBeaconContextMenu
            // 
            this.m_MobileObjectsNoCreateBeaconContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_MobileObjectsNoCreateBeaconContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem10,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5,
            this.toolStripSeparator3,
            this.toolStripMenuItem8,
            this.toolStripMenuItem6,
            this.toolStripMenuItem7,
            this.toolStripMenuItem9});
            this.m_MobileObjectsNoCreateBeaconContextMenu.Name = "m_MobileObjectsContextMenu";
            this.m_MobileObjectsNoCreateBeaconContextMenu.Size = new System.Drawing.Size(177, 178);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(176, 24);
            this.toolStripMenuItem10.Text = "Add USV";
            this.toolStripMenuItem10.Click += new System.EventHandler(this.addUSVMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(176, 24);
            this.toolStripMenuItem4.Text = "Add Rig";
            this.toolStripMenuItem4.Click += new System.EventHandler(this.addRigMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(176, 24);
            this.toolStripMenuItem5.Text = "Add Ship";
            this.toolStripMenuItem5.Click += new System.EventHandler(this.addShipMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(173, 6);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(176, 24);
            this.toolStripMenuItem8.Text = "Add AUV";
            this.toolStripMenuItem8.Click += new System.EventHandler(this.addAUVMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(176, 24);
            this.toolStripMenuItem6.Text = "Add ROV";
            this.toolStripMenuItem6.Click += new System.EventHandler(this.addROVMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(176, 24);
            this.toolStripMenuItem7.Text = "Add Structure";
            this.toolStripMenuItem7.Click += new System.EventHandler(this.addStructureMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(176, 24);
            this.toolStripMenuItem9.Text = "Add Towfish";
            this.toolStripMenuItem9.Click += new System.EventHandler(this.addTowfishMenuItem_Click);
            // 
            // m_DepthThresholdContextMenu
            // 
            this.m_DepthThresholdContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_DepthThresholdContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem11});
            this.m_DepthThresholdContextMenu.Name = "m_WayPointContextMenu";
            this.m_DepthThresholdContextMenu.Size = new System.Drawing.Size(123, 28);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(122, 24);
            this.toolStripMenuItem11.Text = "Delete";
            this.toolStripMenuItem11.Click += new System.EventHandler(this.deleteDepthAlarmMenuItem_Click);
            // 
            // m_DepthThresholdsContextMenu
            // 
            this.m_DepthThresholdsContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_DepthThresholdsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDepthAlarmToolStripMenuItem});
            this.m_DepthThresholdsContextMenu.Name = "m_WayPointsContextMenu";
            this.m_DepthThresholdsContextMenu.Size = new System.Drawing.Size(203, 28);
            // 
            // addDepthAlarmToolStripMenuItem
            // 
            this.addDepthAlarmToolStripMenuItem.Name = "addDepthAlarmToolStripMenuItem";
            this.addDepthAlarmToolStripMenuItem.Size = new System.Drawing.Size(202, 24);
            this.addDepthAlarmToolStripMenuItem.Text = "Add Depth Alarm";
            this.addDepthAlarmToolStripMenuItem.Click += new System.EventHandler(this.addDepthAlarmMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(256, 6);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(256, 6);
            // 
            // JobTreeView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_TreeView);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "JobTreeView";
            this.Size = new System.Drawing.Size(320, 358);
            this.m_SubseaVesselContextMenu.ResumeLayout(false);
            this.m_SurfaceVesselContextMenu.ResumeLayout(false);
            this.m_NavControllerContextMenu.ResumeLayout(false);
            this.m_ESHContextMenu.ResumeLayout(false);
            this.m_BeaconContextMenu.ResumeLayout(false);
            this.m_TODContextMenu.ResumeLayout(false);
            this.m_PitchRollContextMenu.ResumeLayout(false);
            this.m_ERAContextMenu.ResumeLayout(false);
            this.m_TransceiverContextMenu.ResumeLayout(false);
            this.m_MobileObjectsContextMenu.ResumeLayout(false);
            this.m_MobileObjectsNoVehiclesContextMenu.ResumeLayout(false);
            this.m_SystemContextMenu.ResumeLayout(false);
            this.m_ExternalControlContextMenu.ResumeLayout(false);
            this.m_PositionerContextMenu.ResumeLayout(false);
            this.m_HeadingContextMenu.ResumeLayout(false);
            this.m_PANContextMenu.ResumeLayout(false);
            this.m_RCDContextMenu.ResumeLayout(false);
            this.m_SystemStatusContextMenu.ResumeLayout(false);
            this.m_ALRContextMenu.ResumeLayout(false);
            this.m_GuidanceContextMenu.ResumeLayout(false);
            this.m_DeploymentMachineContextMenu.ResumeLayout(false);
            this.m_WayPointContextMenu.ResumeLayout(false);
            this.m_INSContextMenu.ResumeLayout(false);
            this.m_DepthContextMenu.ResumeLayout(false);
            this.m_SignalTowerContextMenu.ResumeLayout(false);
            this.m_SoundVelocityContextMenu.ResumeLayout(false);
            this.m_VehicleReferencePointContextMenu.ResumeLayout(false);
            this.m_MobileObjectsNoCreateBeaconContextMenu.ResumeLayout(false);
            this.m_DepthThresholdContextMenu.ResumeLayout(false);
            this.m_DepthThresholdsContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
