/*
 * Unary minus of one subtree.
 */
using System.Collections.Generic;

namespace MathExpr
{
    public class NegateNode : Node
    {
        public NegateNode(Node operand)
        {
            Operand = operand;
        }

        public Node Operand { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitNegate(this);
        }

        protected internal override void CollectSymbols(HashSet<SymbolNode> symbols)
        {
            Operand.CollectSymbols(symbols);
        }
    }
}
