/*
 * Symbolic differentiation: Derive returns the partial derivative of a tree with respect to the
 * symbol with the given index, by the sum, product, quotient, power and chain rules, for sin, cos
 * and sqrt. Terms that are zero or one are folded away as the result is built, so derivatives of
 * large observation models stay small. Relational and logic nodes are piecewise constant and give
 * zero.
 */
using System;

namespace MathExpr
{
    public class Derivator : NodeVisitor
    {
        private readonly object m_Lock = new object();
        private int m_SymbolIndex;
        private Node m_Result;

        public Node Derive(Node node, int symbolIndex)
        {
            lock (m_Lock)
            {
                m_SymbolIndex = symbolIndex;
                return D(node);
            }
        }

        private Node D(Node node)
        {
            node.Accept(this);
            return m_Result;
        }

        private static bool IsValue(Node n, double value)
        {
            return n is LiteralNode literal && literal.Value == value;
        }

        private static Node Add(Node a, Node b)
        {
            if (IsValue(a, 0))
            {
                return b;
            }
            if (IsValue(b, 0))
            {
                return a;
            }
            return a + b;
        }

        private static Node Sub(Node a, Node b)
        {
            if (IsValue(b, 0))
            {
                return a;
            }
            if (IsValue(a, 0))
            {
                return Neg(b);
            }
            return a - b;
        }

        private static Node Mul(Node a, Node b)
        {
            if (IsValue(a, 0) || IsValue(b, 0))
            {
                return 0.0;
            }
            if (IsValue(a, 1))
            {
                return b;
            }
            if (IsValue(b, 1))
            {
                return a;
            }
            return a * b;
        }

        private static Node Div(Node a, Node b)
        {
            if (IsValue(a, 0))
            {
                return 0.0;
            }
            if (IsValue(b, 1))
            {
                return a;
            }
            return a / b;
        }

        private static Node Neg(Node a)
        {
            if (a is LiteralNode literal)
            {
                return -literal.Value;
            }
            if (a is NegateNode negate)
            {
                return negate.Operand;
            }
            return -a;
        }

        public void VisitNode(Node n)
        {
            throw new NotSupportedException("Unknown expression node " + n.GetType().Name);
        }

        public void VisitNil(NilNode n)
        {
            m_Result = 0.0;
        }

        public void VisitLiteral(LiteralNode n)
        {
            m_Result = 0.0;
        }

        public void VisitSymbol(SymbolNode n)
        {
            m_Result = n.SymbolIndex == m_SymbolIndex ? 1.0 : 0.0;
        }

        public void VisitAddSub(AddSubNode n)
        {
            Node dl = D(n.Left);
            Node dr = D(n.Right);
            m_Result = n.IsAdd ? Add(dl, dr) : Sub(dl, dr);
        }

        public void VisitMulDiv(MulDivNode n)
        {
            Node dl = D(n.Left);
            Node dr = D(n.Right);
            if (n.IsMul)
            {
                // (uv)' = u'v + uv'
                m_Result = Add(Mul(dl, n.Right), Mul(n.Left, dr));
            }
            else if (IsValue(dr, 0))
            {
                // (u/c)' = u'/c
                m_Result = Div(dl, n.Right);
            }
            else
            {
                // (u/v)' = (u'v - uv') / v^2
                m_Result = Div(Sub(Mul(dl, n.Right), Mul(n.Left, dr)), n.Right ^ (Node)2.0);
            }
        }

        public void VisitPow(PowNode n)
        {
            Node dl = D(n.Left);
            Node dr = D(n.Right);
            if (n.Right is LiteralNode exponent)
            {
                // (u^c)' = c u^(c-1) u'
                Node power = exponent.Value == 2.0 ? n.Left : n.Left ^ (Node)(exponent.Value - 1.0);
                m_Result = Mul(Mul(exponent.Value, power), dl);
            }
            else
            {
                // (u^v)' = u^v (v' ln u + v u'/u)
                Node ln = new FxNode("log", Math.Log, n.Left);
                m_Result = Mul(n, Add(Mul(dr, ln), Div(Mul(n.Right, dl), n.Left)));
            }
        }

        public void VisitNegate(NegateNode n)
        {
            m_Result = Neg(D(n.Operand));
        }

        public void VisitFx(FxNode n)
        {
            Node da = D(n.Argument);
            if (IsValue(da, 0))
            {
                m_Result = 0.0;
                return;
            }
            Node outer;
            switch (n.Name)
            {
                case "sin": outer = Node.Cos(n.Argument); break;
                case "cos": outer = Neg(Node.Sin(n.Argument)); break;
                case "sqrt": outer = Div(0.5, n); break;
                case "log": outer = Div(1.0, n.Argument); break;
                default: throw new NotSupportedException("No derivative known for function " + n.Name);
            }
            m_Result = Mul(outer, da);
        }

        public void VisitRelational(RelationalNode n)
        {
            m_Result = 0.0;
        }

        public void VisitLogic(LogicNode n)
        {
            m_Result = 0.0;
        }

        public void VisitLogicNot(LogicNotNode n)
        {
            m_Result = 0.0;
        }
    }
}
