/*
 * Logical not of one subtree: 1 when it evaluates to zero, else 0.
 */
using System.Collections.Generic;

namespace MathExpr
{
    public class LogicNotNode : Node
    {
        public LogicNotNode(Node operand)
        {
            Operand = operand;
        }

        public Node Operand { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitLogicNot(this);
        }

        protected internal override void CollectSymbols(HashSet<SymbolNode> symbols)
        {
            Operand.CollectSymbols(symbols);
        }
    }
}
