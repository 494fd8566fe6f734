/*
 * A tree of BaseUIDNodes, such as the job tree of category roots, frames and observations. Each
 * node is added with its own UID and its parent's UID. With BuildTreeAsNodesAreAdded set (the
 * default) a node is hung under its parent at once when the parent is already there; otherwise
 * nodes are only collected and BuildTree links them all, in the order added, so parents may come
 * after their children. The node added with no parent becomes Root; a node whose parent never
 * appears stays out of the tree. Lookups compare UIDs by value.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.UID
{
    [Serializable]
    public class BaseUIDTree
    {
        private List<BaseUIDNode> m_Nodes = new List<BaseUIDNode>();

        public BaseUIDNode Root { get; private set; }

        public bool BuildTreeAsNodesAreAdded { get; set; } = true;

        public void Clear()
        {
            m_Nodes.Clear();
            Root = null;
        }

        /// <summary>
        /// Creates a node of nodeType (a BaseUIDNode class) and adds it.
        /// </summary>
        public BaseUIDNode AddNode(Type nodeType, BaseUID uid, BaseUID parentUID, string sName)
        {
            BaseUIDNode node = (BaseUIDNode)Activator.CreateInstance(nodeType);
            node.TreeNodeUID = uid;
            node.ParentTreeNodeUID = parentUID;
            node.Name = sName;
            m_Nodes.Add(node);
            if (BuildTreeAsNodesAreAdded)
            {
                Link(node, FindNodeByTreeUID);
            }
            return node;
        }

        /// <summary>
        /// Rebuilds every child list and the root from the nodes' parent UIDs.
        /// </summary>
        public void BuildTree()
        {
            Root = null;
            Dictionary<BaseUID, BaseUIDNode> nodesByUID = new Dictionary<BaseUID, BaseUIDNode>();
            foreach (BaseUIDNode node in m_Nodes)
            {
                node.ChildUIDNodes.Clear();
                if (node.TreeNodeUID != null && !nodesByUID.ContainsKey(node.TreeNodeUID))
                {
                    nodesByUID.Add(node.TreeNodeUID, node);
                }
            }
            foreach (BaseUIDNode node in m_Nodes)
            {
                Link(node, uid => nodesByUID.TryGetValue(uid, out BaseUIDNode parent) ? parent : null);
            }
        }

        /// <summary>
        /// Orders the children of every node with comparer.
        /// </summary>
        public void Sort(IComparer<BaseUIDNode> comparer)
        {
            foreach (BaseUIDNode node in m_Nodes)
            {
                node.ChildUIDNodes.Sort(comparer);
            }
        }

        /// <summary>
        /// A copy with its own nodes, in the same structure and order; UIDs are shared.
        /// </summary>
        public BaseUIDTree DeepCopy()
        {
            BaseUIDTree copy = new BaseUIDTree();
            copy.BuildTreeAsNodesAreAdded = BuildTreeAsNodesAreAdded;

            Dictionary<BaseUIDNode, BaseUIDNode> copies = new Dictionary<BaseUIDNode, BaseUIDNode>();
            foreach (BaseUIDNode node in m_Nodes)
            {
                BaseUIDNode nodeCopy = node.CopyWithoutChildren();
                copies.Add(node, nodeCopy);
                copy.m_Nodes.Add(nodeCopy);
            }
            foreach (BaseUIDNode node in m_Nodes)
            {
                foreach (BaseUIDNode child in node.ChildUIDNodes)
                {
                    copies[node].ChildUIDNodes.Add(copies[child]);
                }
            }
            copy.Root = (Root == null) ? null : copies[Root];
            return copy;
        }

        /// <summary>
        /// The first node whose UID equals uid; null if none or uid is null.
        /// </summary>
        public BaseUIDNode FindNodeByTreeUID(BaseUID uid)
        {
            if (uid == null)
            {
                return null;
            }
            return m_Nodes.Find(n => n.TreeNodeUID == uid);
        }

        /// <summary>
        /// The nodes of the given list whose Name is sName.
        /// </summary>
        public List<BaseUIDNode> FindNodesByName(List<BaseUIDNode> nodes, string sName)
        {
            return nodes.FindAll(n => n.Name == sName);
        }

        /// <summary>
        /// The nodes whose UID is of uidType or a class derived from it.
        /// </summary>
        public List<BaseUIDNode> FindNodesByTreeUIDType(Type uidType)
        {
            return m_Nodes.FindAll(n => uidType.IsInstanceOfType(n.TreeNodeUID));
        }

        /// <summary>
        /// Adds a copy of every node reachable from subTree's root whose UID this tree does not
        /// hold yet, under its parent; nodes already here keep their own state.
        /// </summary>
        public void MergeSubTree(BaseUIDTree subTree)
        {
            if (subTree != null && subTree.Root != null)
            {
                MergeNode(subTree.Root);
            }
        }

        private void MergeNode(BaseUIDNode node)
        {
            if (FindNodeByTreeUID(node.TreeNodeUID) == null)
            {
                BaseUIDNode nodeCopy = node.CopyWithoutChildren();
                m_Nodes.Add(nodeCopy);
                Link(nodeCopy, FindNodeByTreeUID);
            }
            foreach (BaseUIDNode child in node.ChildUIDNodes)
            {
                MergeNode(child);
            }
        }

        /// <summary>
        /// Hangs node under its parent if that is present, or makes it the root when it has no
        /// parent and there is no root yet.
        /// </summary>
        private void Link(BaseUIDNode node, Func<BaseUID, BaseUIDNode> findNode)
        {
            if (node.ParentTreeNodeUID == null)
            {
                if (Root == null)
                {
                    Root = node;
                }
                return;
            }

            BaseUIDNode parent = findNode(node.ParentTreeNodeUID);
            if (parent != null && parent != node)
            {
                parent.ChildUIDNodes.Add(node);
            }
        }
    }
}
