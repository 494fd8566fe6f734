/*
 * A named variable of an expression. Its value is read from the argument array at SymbolIndex
 * when a compiled functor is evaluated, and derivatives are taken with respect to that index.
 */
using System.Collections.Generic;

namespace MathExpr
{
    public class SymbolNode : Node
    {
        public SymbolNode(string symbol, int symbolIndex)
        {
            Symbol = symbol;
            SymbolIndex = symbolIndex;
        }

        public string Symbol { get; }

        public int SymbolIndex { get; }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitSymbol(this);
        }

        protected internal override void CollectSymbols(HashSet<SymbolNode> symbols)
        {
            symbols.Add(this);
        }
    }
}
