/*
 * Common part of the two-operand nodes: the left and right subtrees.
 */
using System.Collections.Generic;

namespace MathExpr
{
    public abstract class BinaryNode : Node
    {
        protected BinaryNode(Node left, Node right)
        {
            Left = left;
            Right = right;
        }

        public Node Left { get; }

        public Node Right { get; }

        protected internal override void CollectSymbols(HashSet<SymbolNode> symbols)
        {
            Left.CollectSymbols(symbols);
            Right.CollectSymbols(symbols);
        }
    }
}
