/*
 * Product (IsMul true) or quotient (IsMul false) of two subtrees.
 */
namespace MathExpr
{
    public class MulDivNode : BinaryNode
    {
        public MulDivNode(Node left, Node right, bool isMul) : base(left, right)
        {
            IsMul = isMul;
        }

        public bool IsMul { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitMulDiv(this);
        }
    }
}
