/*
 * A named function of one argument (sin, cos, sqrt). Function holds the code that computes it,
 * and the name tells the derivator which derivative to build.
 */
using System.Collections.Generic;

namespace MathExpr
{
    public class FxNode : Node
    {
        public FxNode(string name, CustomFX function, Node argument)
        {
            Name = name;
            Function = function;
            Argument = argument;
        }

        public string Name { get; }

        public CustomFX Function { get; }

        public Node Argument { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitFx(this);
        }

        protected internal override void CollectSymbols(HashSet<SymbolNode> symbols)
        {
            Argument.CollectSymbols(symbols);
        }
    }
}
