/*
 * A constant number in an expression tree.
 */
using System.Collections.Generic;

namespace MathExpr
{
    public class LiteralNode : Node
    {
        public LiteralNode(double value)
        {
            Value = value;
        }

        public double Value { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitLiteral(this);
        }

        protected internal override void CollectSymbols(HashSet<SymbolNode> symbols)
        {
        }
    }
}
