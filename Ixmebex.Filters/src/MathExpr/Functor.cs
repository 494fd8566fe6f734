/*
 * A compiled expression: evaluate reads each symbol's value from the argument array at its
 * symbol index and returns the expression's value.
 */
using System;

namespace MathExpr
{
    public class Functor
    {
        private readonly Func<double[], double> m_Function;

        public Functor(Func<double[], double> function)
        {
            m_Function = function;
        }

        public double evaluate(double[] arguments)
        {
            return m_Function(arguments);
        }
    }
}
