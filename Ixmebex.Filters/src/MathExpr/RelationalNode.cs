/*
 * Comparison of two subtrees (<, <=, >, >=, ==, !=); evaluates to 1 when it holds, else 0.
 */
namespace MathExpr
{
    public class RelationalNode : BinaryNode
    {
        public RelationalNode(Node left, Node right, string op) : base(left, right)
        {
            Operator = op;
        }

        public string Operator { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitRelational(this);
        }
    }
}
