/*
 * Logical and (IsAnd true) or or of two subtrees, each true when non-zero; evaluates to 1 or 0.
 */
namespace MathExpr
{
    public class LogicNode : BinaryNode
    {
        public LogicNode(Node left, Node right, bool isAnd) : base(left, right)
        {
            IsAnd = isAnd;
        }

        public bool IsAnd { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitLogic(this);
        }
    }
}
