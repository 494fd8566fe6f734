/*
 * Builds a display tree of every reference frame the IReferenceFrameManager reports, placed under
 * fixed category nodes such as mobile objects, system, external control, arrays, waypoints and
 * depth alarms. GenerateTreeStructure assembles a fresh tree on each call, AddReferenceFrameNode
 * chooses each frame's parent node, and AddObservationNodes can add observation entries below a
 * frame. The event handlers decide whether a batch needs a rebuild and then call BuildJobTree,
 * which stores the new tree and fires the change delegate with a deep copy.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.TypeInformation;
using Ixmebex.UID;
using System;
using System.Collections.Generic;

namespace Ixmebex.NReferenceFrame
{
    [Serializable]
    public class JobUIDTree : IForceSynchronizeInvoke
    {
        #region Private member variables

        private IReferenceFrameManager m_ReferenceFrameManager;

        private readonly SuperDelegate m_JobUIDTreeChangedDelegate = new SuperDelegate("m_JobUIDTreeChangedDelegate");

        /// <summary>
        /// Create a new JobUID Tree
        /// </summary>
        private BaseUIDTree m_BaseUIDTree = new BaseUIDTree();

        /// <summary>
        /// Used to indicate if a batch build tree is required
        /// </summary>
        private bool m_bBatchBuildTreeRequired;

        /// <summary>
        /// These category UIDs are static, so every instance and every rebuild uses the same UIDs
        /// for the root and category nodes, and AddReferenceFrameNode uses them as parents.
        /// </summary>
        private static ReferenceFrameUID m_RootRfUID = new ReferenceFrameUID();
        private static ReferenceFrameUID m_SystemObjectsRootRfUID = new ReferenceFrameUID();
        private static ReferenceFrameUID m_ExternalControlRootRfUID = new ReferenceFrameUID();
        private static ReferenceFrameUID m_MobileObjectsRootRfUID = new ReferenceFrameUID();
        private static ReferenceFrameUID m_ArrayObjectsRootRfUID = new ReferenceFrameUID();
        private static ReferenceFrameUID m_WayPointObjectsRootRfUID = new ReferenceFrameUID();
        private static ReferenceFrameUID m_DepthThresholdObjectsRootRfUID = new ReferenceFrameUID();

        #endregion

        #region Public properties

        /// <summary>
        /// A job-wide tree describing the hierarchical structural relationships between all devices and their reference frames
        /// </summary>
        public BaseUIDTree BaseUIDTree
        {
            // The getter returns a deep copy, so callers can't alter the stored tree; the setter
            // stores the given object as is, and the next rebuild replaces it.
            get { return m_BaseUIDTree.DeepCopy(); }
            set { m_BaseUIDTree = value; }
        }

        #endregion

        #region Constructor
    	
	    /// <summary>
	    /// Builds the tree at once, so the manager must already list its frames; if that build
	    /// fails, BuildJobTree logs the error and the empty initial tree remains.
	    /// </summary>
	    public JobUIDTree(IReferenceFrameManager RFM)
	    {
            m_ReferenceFrameManager = RFM;
            BuildJobTree();
	    }

        #endregion

        #region Public methods

        public void SubscribeTo_JobUIDTreeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_JobUIDTreeChangedDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_JobUIDTreeChanged(BaseSuperDelegate del)
        {
            m_JobUIDTreeChangedDelegate.UnSubscribeTo(del);
        }

        /// <summary>
        /// Rebuilds once per batch if any added frame is neither a beacon group nor a world frame;
        /// an empty batch, or one made only of those frames, leaves the tree unchanged.
        /// </summary>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                var bBuildNewJobTree = false;

                foreach (var t in eaList)
                {
                    var rfaea = t as ReferenceFrameAddedEventArgs;

                    // Filter out the stuff we don't need to rebuild the tree for
                    if (!(rfaea.UID is BeaconGroupReferenceFrameUID) && !(rfaea.UID is WorldReferenceFrameUID))
                    {
                        bBuildNewJobTree = true;
                    }
                }

                if (bBuildNewJobTree)
                {
                    BuildJobTree();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Rebuilds for every deletion batch without inspecting it, including an empty one.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                BuildJobTree();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Only cloak or tree-parent changes lead to a rebuild, and at most one per batch, done in
        /// finally after the loop. The pending flag is a field set by any element carrying RF_CLOAK
        /// or TREE_PARENT_UID, and bForceRebuild is set only when the last element is reached. In a
        /// batch of three where only the second element has the cloak bit, the flag is set at index
        /// 1, index 2 is reached, and one rebuild follows.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            ReferenceFramePropertyField mask;

            var bForceRebuild = false;

            try
            {
                for (int i = 0; i < eaList.Count; i++)
                {
                    var rfcea = eaList[i] as ReferenceFrameChangedEventArgs;

                    // A beacon group or world frame is skipped; the rest of the batch is still
                    // examined, and reaching the last element still allows the rebuild.
                    if (!(rfcea.UID is BeaconGroupReferenceFrameUID || rfcea.UID is WorldReferenceFrameUID))
                    {
                        mask = rfcea.ModifiedField;

                        if ((mask & ReferenceFramePropertyField.Cloak) != 0)
                        {
                            m_bBatchBuildTreeRequired = true;
                        }

                        if ((mask & ReferenceFramePropertyField.ChildReferenceFrameUIDs) != 0)
                        {
                            m_bBatchBuildTreeRequired = true;
                        }
                    }

                    if (i == eaList.Count-1)
                    {
                        bForceRebuild = true;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            finally
            {
                if (m_bBatchBuildTreeRequired && bForceRebuild)
                {
                    try
                    {
                        BuildJobTree();
                    }
                    catch (Exception e)
                    {
                        WindowsEvent.Log(e);
                    }

                    m_bBatchBuildTreeRequired = false;
                }
            }
        }

        /// <summary>
        /// Entries of other types and entries without a child UID are skipped; a rebuild follows if
        /// any child is neither a world nor a beacon group frame.
        /// </summary>
        public void ReferenceFrameParentChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                var bBuildNewJobTree = false;

                foreach (var t in eaList)
                {
                    if (t is ReferenceFrameParentChangedEventArgs rfpcea)
                    {
                        if (rfpcea.ChildUID != null)
                        {
                            // Filter out the arrays/beacons ones we don't need to rebuild the tree for
                            if (!(rfpcea.ChildUID is WorldReferenceFrameUID) &&
                                !(rfpcea.ChildUID is BeaconGroupReferenceFrameUID))
                            {
                                bBuildNewJobTree = true;
                            }
                        }
                    }
                }

                if (bBuildNewJobTree)
                {
                    BuildJobTree();
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// The stored tree never includes observation nodes. If generation throws, the stored tree
        /// and the subscribers are left untouched. Otherwise the tree is stored before the event
        /// fires, and subscribers get their own deep copy.
        /// </summary>
        public void BuildJobTree()
        {
            try
            {
                var rebuiltTree = GenerateTreeStructure(false);

                m_BaseUIDTree = rebuiltTree;

                m_JobUIDTreeChangedDelegate.Fire(this, new JobUIDTreeChangedEventArgs(rebuiltTree.DeepCopy()));
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "JobUIDTree.BuildJobTree", 62000);
            }
        }

        /// <summary>
        /// Nodes are collected while BuildTreeAsNodesAreAdded is false, then BuildTree links them
        /// once and JobUIDTreeNodeSorter orders them. The root has no parent, and the category
        /// nodes hang under it; the Arrays category is added only when SupportsLUSBL() returns
        /// true.
        /// </summary>
        private BaseUIDTree GenerateTreeStructure(bool bAddObservationNodes)
        {
            var baseUIDTree = new BaseUIDTree();
            baseUIDTree.Clear();
            baseUIDTree.BuildTreeAsNodesAreAdded = false;
            baseUIDTree.AddNode(typeof(RootUIDNode), m_RootRfUID, null, "Root");
            baseUIDTree.AddNode(typeof(MobilesRootUIDNode), m_MobileObjectsRootRfUID, m_RootRfUID, "Mobile Objects");
            baseUIDTree.AddNode(typeof(SystemRootUIDNode), m_SystemObjectsRootRfUID, m_RootRfUID, "System");
            baseUIDTree.AddNode(typeof(ExternalControlRootUIDNode), m_ExternalControlRootRfUID, m_RootRfUID, "External Control");

            if (ProductSettings.SupportsLUSBL())
            {
                // Arrays are not a feature on Gemini, so don't show it
                baseUIDTree.AddNode(typeof(ArraysRootUIDNode), m_ArrayObjectsRootRfUID, m_RootRfUID, "Arrays");
            }

            baseUIDTree.AddNode(typeof(WayPointsRootUIDNode), m_WayPointObjectsRootRfUID, m_RootRfUID, "WayPoints");

            baseUIDTree.AddNode(typeof(DepthThresholdsRootUIDNode), m_DepthThresholdObjectsRootRfUID, m_RootRfUID, "Depth Alarms");

            var rfUIDs = m_ReferenceFrameManager.GetAllReferenceFrames();

            // The copy lets the first pass remove array, vehicle and beacon-group frames without
            // changing rfUIDs while it is being enumerated. Those container frames are therefore
            // added before every other frame, including the devices that name them as parents.
            var rfUIDClone = new List<ReferenceFrameUID>(rfUIDs);

            // Add and remove specific ones so they folder correctly
            foreach (var rfUID in rfUIDs)
            {
                if (rfUID is ArrayReferenceFrameUID || rfUID is VehicleReferenceFrameUID || rfUID is BeaconGroupReferenceFrameUID)
                {
                    AddReferenceFrameNode(baseUIDTree, rfUID, bAddObservationNodes);
                    rfUIDClone.Remove(rfUID);
                }
            }

            // Now all others
            foreach (var rfUID in rfUIDClone)
            {
                    AddReferenceFrameNode(baseUIDTree, rfUID, bAddObservationNodes);
            }

            baseUIDTree.BuildTree();
            baseUIDTree.Sort(new JobUIDTreeNodeSorter());

            return baseUIDTree;
        }

        /// <summary>
        /// Generates the same structure, optionally with observation nodes, but only returns it,
        /// without replacing the stored tree or firing the event.
        /// </summary>
        public BaseUIDTree BuildTreeCopy(bool bAddObservationNodes)
        {
            var rebuiltTree = GenerateTreeStructure(bAddObservationNodes);

            return rebuiltTree;
        }

        #endregion


        #region Private methods

        /// <summary>
        /// The first matching branch wins. Parentless frames go under a category root chosen by UID
        /// type. A frame with a parent goes under that parent only when the parent is a vehicle
        /// (for devices and vehicle reference points) or an array (for devices); array, waypoint
        /// and depth-threshold frames go under their category root whatever their parent is. A
        /// frame matching no branch gets no node, and null is returned.
        /// </summary>
        private BaseUIDNode AddReferenceFrameNode(BaseUIDTree baseUIDTree, ReferenceFrameUID rfUID, bool bAddObservationNodes)
        {
            var rf = m_ReferenceFrameManager.GetReferenceFrame(rfUID);
            var parentUID = rf.GetParentUID();
            var rfName = rf.GetName();

            ReferenceFrameUIDNode referenceFrameUIDNode = null;

            if (parentUID == null)
            {
                if (rfUID is VehicleReferenceFrameUID || rfUID is BeaconDeviceUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, m_MobileObjectsRootRfUID, rfName) as ReferenceFrameUIDNode;
                else if (rfUID is NavControllerDeviceUID || 
                            rfUID is TODDeviceUID || 
                            rfUID is ERA_DeviceUID || 
                            rfUID is SignalTowerDeviceUID || 
                            rfUID is SoundSpeedDeviceUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, m_SystemObjectsRootRfUID, rfName) as ReferenceFrameUIDNode;
                else if (rfUID is PANDeviceUID || 
                            rfUID is RCDDeviceUID || 
                            rfUID is SystemStatusDeviceUID || 
                            rfUID is AlarmReportDeviceUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, m_ExternalControlRootRfUID, rfName) as ReferenceFrameUIDNode;
                else if (rfUID is DepthThresholdReferenceFrameUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, m_DepthThresholdObjectsRootRfUID, rfName) as ReferenceFrameUIDNode;
            }
            else
            {
                if ((rfUID is DeviceUID || rfUID is VehicleReferencePointReferenceFrameUID) &&
                    parentUID is VehicleReferenceFrameUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, parentUID, rfName) as ReferenceFrameUIDNode;
                else if(rfUID is DeviceUID && parentUID is ArrayReferenceFrameUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, parentUID, rfName) as ReferenceFrameUIDNode;
                else if(rfUID is ArrayReferenceFrameUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, m_ArrayObjectsRootRfUID, rfName) as ReferenceFrameUIDNode;
                else if(rfUID is WayPointReferenceFrameUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, m_WayPointObjectsRootRfUID, rfName) as ReferenceFrameUIDNode;
                else if(rfUID is DepthThresholdReferenceFrameUID)
                    referenceFrameUIDNode = baseUIDTree.AddNode(typeof(ReferenceFrameUIDNode), rfUID, m_DepthThresholdObjectsRootRfUID, rfName) as ReferenceFrameUIDNode;
            }

            if (referenceFrameUIDNode != null)
            {
                referenceFrameUIDNode.Cloaked = rf.GetCombinedCloak();

                if (bAddObservationNodes)
                {
                    AddObservationNodes(baseUIDTree, referenceFrameUIDNode);
                }
            }

            return referenceFrameUIDNode;
        }

        /// <summary>
        /// Adds one entry per supported sub-type, with a group per observation type when the frame
        /// has several differently named types. UIDs come from the frame UID's value: for a frame
        /// value of 5000, type 3 gives group 5300, and sub-type 7 below it gives 5307.
        /// </summary>
        public void AddObservationNodes(BaseUIDTree baseUIDTree, ReferenceFrameUIDNode rfNode)
        {
            var obsTypes = ObservationHelper.GetSupportedObservationTypes(rfNode.TreeNodeUID as ReferenceFrameUID);

            foreach (var obsType in obsTypes)
            {
                // If there are more than one obs type, then add a 'sub' group for this observation type
                // Note: 
                // Some ref frames have 2 observation types, but they are the same e.g., release and release 7k
                // don't display these two observation types, otherwise the tree will be cluttered and unnecessarily confusing

                BaseUIDNode newParentNode = rfNode;

                // Types that share a user-friendly name share one group, because an existing child
                // with that name is reused; only a newly created group gets its ObservationType
                // set.
                if (obsTypes.Count > 1 && DoAllObservationTypesHaveSameObservationTypeName(obsTypes) == false)
                {
                    var obName = ObservationHelper.GetUserFriendlyObservationTypeName(obsType);
                    var foundNodes = baseUIDTree.FindNodesByName(rfNode.ChildUIDNodes, obName);
                    if (foundNodes.Count == 0)
                    {
                        var obUID = new PhysicalObjectUID(rfNode.TreeNodeUID.Value + ((long)obsType) * 100);
                        newParentNode = baseUIDTree.AddNode(typeof(ObservationGroupUIDNode), obUID, rfNode.TreeNodeUID, obName);

                        (newParentNode as ObservationGroupUIDNode).ObservationType = obsType;
                    }
                    else
                    {
                        newParentNode = foundNodes[0];
                    }
                }

                // When no group is used, newParentNode is the frame node itself, so this collapses
                // the frame node and reassigns it its own cloak.
                newParentNode.Cloaked = rfNode.Cloaked;
                newParentNode.Expanded = false;

                var subObservationTypes = ObservationHelper.GetSupportedObservationSubTypes(obsType);

                foreach (var subObsType in subObservationTypes)
                {
                    var obName2 = ObservationHelper.GetUserFriendlyObservationSubTypeName(subObsType);

                    var obUID = new PhysicalObjectUID(rfNode.TreeNodeUID.Value + ((long)obsType) * 100 + ((long)subObsType));
                    var node = baseUIDTree.AddNode(typeof(ObservationUIDNode), obUID, newParentNode.TreeNodeUID, obName2) as ObservationUIDNode;
                    node.SourceUID = rfNode.TreeNodeUID as ReferenceFrameUID;
                    node.ObservationType = obsType;
                    node.ObservationSubType = subObsType;

                    // Observation sub types inherit the cloak state of their parents
                    node.Cloaked = newParentNode.Cloaked;
                    node.Expanded = false;
                }
            }
        }

        /// <summary>
        /// Determine if all the specified observation types have the same name
        /// </summary>
        /// <param name="observationTypes"></param>
        /// <returns></returns>
        private bool DoAllObservationTypesHaveSameObservationTypeName(List<EObservationType> observationTypes)
        {
            // Takes the first non-empty name as the base and compares every later name with it. An
            // empty list, or one whose names are all empty, counts as consistent. Empty names
            // before the base are skipped, but once a base exists, an empty name counts as
            // different.
            var bConsistent = true;
            var basename = string.Empty;

            foreach (var observationType in observationTypes)
            {
                var name = ObservationHelper.GetUserFriendlyObservationTypeName(observationType);

                if (!string.IsNullOrEmpty(basename))
                {
                    if (name != basename)
                    {
                        bConsistent = false;
                        break;
                    }
                }
                else
                {
                    basename = name;
                }
            }

            return bConsistent;
        }
        #endregion
    }
}
