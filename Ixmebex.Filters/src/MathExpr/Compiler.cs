/*
 * Turns an expression tree into a Functor. The tree is walked once and rebuilt as a
 * System.Linq.Expressions lambda over the argument array, which is compiled to IL, so evaluating
 * an equation costs no tree walk. Relational and logic nodes give 1 for true and 0 for false.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace MathExpr
{
    public class Compiler : NodeVisitor
    {
        private static readonly Expression Zero = Expression.Constant(0.0);
        private static readonly Expression One = Expression.Constant(1.0);

        private readonly object m_Lock = new object();
        private ParameterExpression m_Arguments;
        private readonly Stack<Expression> m_Stack = new Stack<Expression>();

        public Functor Compile(Node node)
        {
            lock (m_Lock)
            {
                m_Arguments = Expression.Parameter(typeof(double[]), "args");
                m_Stack.Clear();
                node.Accept(this);
                Expression body = m_Stack.Pop();
                return new Functor(Expression.Lambda<Func<double[], double>>(body, m_Arguments).Compile());
            }
        }

        private Expression Build(Node node)
        {
            node.Accept(this);
            return m_Stack.Pop();
        }

        private static Expression Truth(Expression condition)
        {
            return Expression.Condition(condition, One, Zero);
        }

        public void VisitNode(Node n)
        {
            throw new NotSupportedException("Unknown expression node " + n.GetType().Name);
        }

        public void VisitNil(NilNode n)
        {
            m_Stack.Push(Zero);
        }

        public void VisitLiteral(LiteralNode n)
        {
            m_Stack.Push(Expression.Constant(n.Value));
        }

        public void VisitSymbol(SymbolNode n)
        {
            m_Stack.Push(Expression.ArrayIndex(m_Arguments, Expression.Constant(n.SymbolIndex)));
        }

        public void VisitAddSub(AddSubNode n)
        {
            Expression left = Build(n.Left);
            Expression right = Build(n.Right);
            m_Stack.Push(n.IsAdd ? Expression.Add(left, right) : Expression.Subtract(left, right));
        }

        public void VisitMulDiv(MulDivNode n)
        {
            Expression left = Build(n.Left);
            Expression right = Build(n.Right);
            m_Stack.Push(n.IsMul ? Expression.Multiply(left, right) : Expression.Divide(left, right));
        }

        public void VisitPow(PowNode n)
        {
            Expression left = Build(n.Left);
            Expression right = Build(n.Right);
            if (n.Right is LiteralNode exponent && exponent.Value == 2.0)
            {
                // Squares are by far the most common power here; a product is exact and cheaper.
                ParameterExpression square = Expression.Variable(typeof(double));
                m_Stack.Push(Expression.Block(new[] { square }, Expression.Assign(square, left), Expression.Multiply(square, square)));
            }
            else
            {
                m_Stack.Push(Expression.Call(typeof(Math).GetMethod("Pow"), left, right));
            }
        }

        public void VisitNegate(NegateNode n)
        {
            m_Stack.Push(Expression.Negate(Build(n.Operand)));
        }

        public void VisitFx(FxNode n)
        {
            m_Stack.Push(Expression.Invoke(Expression.Constant(n.Function), Build(n.Argument)));
        }

        public void VisitRelational(RelationalNode n)
        {
            Expression left = Build(n.Left);
            Expression right = Build(n.Right);
            switch (n.Operator)
            {
                case "<": m_Stack.Push(Truth(Expression.LessThan(left, right))); break;
                case "<=": m_Stack.Push(Truth(Expression.LessThanOrEqual(left, right))); break;
                case ">": m_Stack.Push(Truth(Expression.GreaterThan(left, right))); break;
                case ">=": m_Stack.Push(Truth(Expression.GreaterThanOrEqual(left, right))); break;
                case "==": m_Stack.Push(Truth(Expression.Equal(left, right))); break;
                case "!=": m_Stack.Push(Truth(Expression.NotEqual(left, right))); break;
                default: throw new NotSupportedException("Unknown relational operator " + n.Operator);
            }
        }

        public void VisitLogic(LogicNode n)
        {
            Expression left = Expression.NotEqual(Build(n.Left), Zero);
            Expression right = Expression.NotEqual(Build(n.Right), Zero);
            m_Stack.Push(Truth(n.IsAnd ? Expression.AndAlso(left, right) : Expression.OrElse(left, right)));
        }

        public void VisitLogicNot(LogicNotNode n)
        {
            m_Stack.Push(Truth(Expression.Equal(Build(n.Operand), Zero)));
        }
    }
}
