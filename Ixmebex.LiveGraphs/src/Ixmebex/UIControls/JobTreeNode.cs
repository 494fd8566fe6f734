/*
 * Pairs a tree node with a data item and keeps its displayed text, key and tooltip identical.
 * CompletelyEquals walks this node and the item in parallel, recursing into children by position
 * and stopping at the first mismatch.
 */
using Ixmebex.UID;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
	/// <summary>
    /// Job tree node.
	/// </summary>
	public class JobTreeNode : TreeNode
	{
	
        #region properties

		/// <summary>
		/// Starts null, but CompletelyEquals dereferences it, so it must be set before comparing.
		/// </summary>
		public BaseUIDNode BaseUIDNode { get; set; }

        /// <summary>
        /// The label to display in the tree. Setting this changes the Key value to be the same as the label.
        /// </summary>
        public string Label
        {
            get { return Text; }
            set 
            {
                Text = value;
                // Name is the key TreeNodeCollection lookups use, so the node can be found by its
                // label.
                Name = value;
                ToolTipText = value;
            }
        }
        #endregion

        #region constructor

        /// <summary>
        /// Constructor - initialisses the instance.
        /// </summary>
        public JobTreeNode()
        {
            BaseUIDNode = null;
        }

        #endregion

        public bool CompletelyEquals(BaseUIDNode node)
        {
            bool ok = true;
            // Label must equal node.Name, and the attached item must itself match node.
            if (this.Label == node.Name && this.BaseUIDNode.CompletelyEquals(node))
            {
                int cur_cnt = this.Nodes.Count;
                System.Collections.Generic.List<BaseUIDNode> childUIDNodes = node.ChildUIDNodes;
                int tmp_cnt = childUIDNodes.Count;
                // Children pair up by index, so tree children A,B against items B,A fail at i=0.
                if (cur_cnt == tmp_cnt)
                {
                    for (int i = 0; i < cur_cnt; i++)
                    {
                        // Every child is expected to be a JobTreeNode.
                        JobTreeNode childNode = this.Nodes[i] as JobTreeNode;
                        BaseUIDNode childBaseUIDNode = childUIDNodes[i];

                        // Recursion checks whole subtrees; the first false ends the loop.
                        if (!childNode.CompletelyEquals(childBaseUIDNode))
                        {
                            ok = false;
                            break;
                        }
                    }
                }
                else
                {
                    ok = false;
                }
            }
            else
            {
                ok = false;
            }
            return ok;
        }
    }
}
