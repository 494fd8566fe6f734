/*
 * Base of the expression tree. Operators build sum, difference, product, quotient, power and
 * negation nodes, a double converts to a literal, and Sin, Cos and Sqrt wrap a node in a function
 * node. GetSymbols collects the symbol nodes a tree reads, and Accept hands the node to a visitor.
 */
using System;
using System.Collections.Generic;

namespace MathExpr
{
    public abstract class Node
    {
        public abstract void Accept(NodeVisitor visitor);

        public HashSet<SymbolNode> GetSymbols()
        {
            HashSet<SymbolNode> symbols = new HashSet<SymbolNode>();
            CollectSymbols(symbols);
            return symbols;
        }

        protected internal abstract void CollectSymbols(HashSet<SymbolNode> symbols);

        public static implicit operator Node(double value)
        {
            return new LiteralNode(value);
        }

        public static Node operator +(Node a, Node b)
        {
            return new AddSubNode(a, b, true);
        }

        public static Node operator -(Node a, Node b)
        {
            return new AddSubNode(a, b, false);
        }

        public static Node operator *(Node a, Node b)
        {
            return new MulDivNode(a, b, true);
        }

        public static Node operator /(Node a, Node b)
        {
            return new MulDivNode(a, b, false);
        }

        public static Node operator ^(Node a, Node b)
        {
            return new PowNode(a, b);
        }

        public static Node operator -(Node a)
        {
            return new NegateNode(a);
        }

        public static Node Sin(Node a)
        {
            return new FxNode("sin", Math.Sin, a);
        }

        public static Node Cos(Node a)
        {
            return new FxNode("cos", Math.Cos, a);
        }

        public static Node Sqrt(Node a)
        {
            return new FxNode("sqrt", Math.Sqrt, a);
        }
    }
}
