/*
 * One entry of a BaseUIDTree: the UID it stands for, the UID of its parent entry, a display name,
 * whether it is cloaked, whether it is shown expanded, and its child entries in display order.
 * New entries start expanded; observation entries are collapsed by whoever adds them. The
 * subclasses only say what kind of entry it is (a category root, a frame, an observation).
 * CompletelyEquals compares the entry itself and leaves the children to the caller.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.UID
{
    [Serializable]
    public class BaseUIDNode
    {
        private List<BaseUIDNode> m_ChildUIDNodes = new List<BaseUIDNode>();

        public BaseUID TreeNodeUID { get; internal set; }

        public BaseUID ParentTreeNodeUID { get; internal set; }

        public string Name { get; set; }

        public bool Cloaked { get; set; }

        public bool Expanded { get; set; } = true;

        public List<BaseUIDNode> ChildUIDNodes
        {
            get { return m_ChildUIDNodes; }
        }

        /// <summary>
        /// True when node is of the same kind and has the same UIDs, name and cloak; children
        /// and the expanded state are not compared.
        /// </summary>
        public bool CompletelyEquals(BaseUIDNode node)
        {
            return node != null &&
                   node.GetType() == GetType() &&
                   node.TreeNodeUID == TreeNodeUID &&
                   node.ParentTreeNodeUID == ParentTreeNodeUID &&
                   node.Name == Name &&
                   node.Cloaked == Cloaked;
        }

        /// <summary>
        /// A copy of this entry with an empty child list.
        /// </summary>
        internal BaseUIDNode CopyWithoutChildren()
        {
            BaseUIDNode copy = (BaseUIDNode)MemberwiseClone();
            copy.m_ChildUIDNodes = new List<BaseUIDNode>();
            return copy;
        }
    }
}
