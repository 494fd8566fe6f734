/*
 * Left subtree raised to the power of the right subtree.
 */
namespace MathExpr
{
    public class PowNode : BinaryNode
    {
        public PowNode(Node left, Node right) : base(left, right)
        {
        }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitPow(this);
        }
    }
}
