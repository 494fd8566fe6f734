/*
 * Wraps one symbolic expression together with compiled evaluators for its value and its partial
 * derivatives. The constructor compiles the expression. AddDerivatives derives and compiles each
 * requested partial and stores it under its symbol index, and GetDifferentialFunctor looks these
 * up; input values go in through Arguments. Clones share the compiled functors and the same
 * derivative map.
 */
using MathExpr;
using System;
using System.Collections.Generic;

namespace Ixmebex.Filters
{
    public class ObservationEquation2 : ICloneable

    {
        /// <summary>
        /// Static, so every equation in the process uses the same derivator and compiler.
        /// </summary>
        static readonly MathExpr.Derivator m_deriv = new MathExpr.Derivator();

        static MathExpr.Compiler compiler = new MathExpr.Compiler();

        /// <summary>
        /// Indexed by symbol index, covering 0 to 44; every instance, clones included, gets its own
        /// array.
        /// </summary>
        public double[] Arguments = new double[45];
        MathExpr.Node _equation_node;
        MathExpr.Functor _functor;
        readonly Dictionary<SymbolIndex, MathExpr.Functor> _functorDifferentials = new Dictionary<SymbolIndex, MathExpr.Functor>();

        public ObservationEquation2(MathExpr.Node node)
        {
            _equation_node = node;
            _functor = compiler.Compile(node);
        }


        /// <summary>
        /// Used by Clone; it takes the compiled functor and the derivative map as given, without
        /// copying or recompiling them.
        /// </summary>
        public ObservationEquation2(MathExpr.Node node, MathExpr.Functor nodeFunctor, Dictionary<SymbolIndex, MathExpr.Node> derivatives, Dictionary<SymbolIndex, MathExpr.Functor> derivativesFunctor, List<MathExpr.SymbolNode> constants)
        {
            _equation_node = node;
            _functor = nodeFunctor;
            _functorDifferentials = derivativesFunctor;
        }

        /// <summary>
        /// Tests only that an expression node is present, so a clone, which has none, reports
        /// false.
        /// </summary>
        public bool CheckValidity()
        {
            if (_equation_node == null)
            {
                return false;
            }
            return true;
        }

        public MathExpr.Node Equation
        {
            get { return _equation_node; }
        }

        public MathExpr.Functor EquationFunctor
        {
            get { return _functor; }
        }

        public void AddConstants(params MathExpr.SymbolNode[] symbols)
        {
        }
        public void AddDerivatives(params MathExpr.SymbolNode[] symbols)
        {
            if (_equation_node != null)
            {
                HashSet<MathExpr.SymbolNode> elements = _equation_node.GetSymbols();

                for (int i = 0; i < symbols.Length; i++)
                {
                    // The first symbol missing from the expression throws and stops the loop;
                    // derivatives registered before it stay in place.
                    if (!elements.Contains(symbols[i]))
                    {
                        throw new ApplicationException("MathExpr.SymbolNode is not present in expression\n" + symbols[i].Symbol);
                    }

                    MathExpr.Node deri = m_deriv.Derive(_equation_node, symbols[i].SymbolIndex);
                    MathExpr.Functor functor = compiler.Compile(deri);
                    // Dictionary.Add throws if the same symbol index is derived twice.
                    _functorDifferentials.Add((SymbolIndex)symbols[i].SymbolIndex, functor);
                }
            }
        }

      

        /// <summary>
        /// Returns null for any symbol with no registered derivative, so callers must handle null.
        /// </summary>
        public MathExpr.Functor GetDifferentialFunctor(SymbolIndex key)
        {
            MathExpr.Functor functor;


            if (_functorDifferentials.TryGetValue(key, out functor))
            {
                return functor;
            }
            return null;

        }

        public object Clone()
        {
            Dictionary<SymbolIndex, MathExpr.Node> nodeDifferentials = null;
            List<MathExpr.SymbolNode> constants = null;
            MathExpr.Functor nodeFunctor = null;
            Dictionary<SymbolIndex, MathExpr.Functor> functorDifferentials = null;

            nodeFunctor = _functor;



            // The dictionary instance itself is shared, so a derivative added later to the
            // original or to any clone shows up in all of them.
            functorDifferentials = _functorDifferentials;

            ObservationEquation2 ret = null;
            ret = new ObservationEquation2(null, nodeFunctor, nodeDifferentials, functorDifferentials, constants);

            return ret; ;

        }
    }
}
