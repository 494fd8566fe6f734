/*
 * The empty expression: it reads no symbols and evaluates to zero.
 */
using System.Collections.Generic;

namespace MathExpr
{
    public class NilNode : Node
    {
        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitNil(this);
        }

        protected internal override void CollectSymbols(HashSet<SymbolNode> symbols)
        {
        }
    }
}
