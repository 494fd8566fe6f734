/*
 * Sum (IsAdd true) or difference (IsAdd false) of two subtrees.
 */
namespace MathExpr
{
    public class AddSubNode : BinaryNode
    {
        public AddSubNode(Node left, Node right, bool isAdd) : base(left, right)
        {
            IsAdd = isAdd;
        }

        public bool IsAdd { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitAddSub(this);
        }
    }
}
