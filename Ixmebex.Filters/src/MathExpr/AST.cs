/*
 * Declares delegate types for custom functions of one or two doubles, and a visitor contract with
 * one Visit method per expression-tree node kind, so an operation over a tree is written by
 * implementing each method.
 */
namespace MathExpr {
    /// <summary>
    /// The AST module to construct nodes for the parser.
    /// </summary>
    public delegate double CustomFX(double a);
    public delegate double CustomFX2(double a, double b);

    public interface NodeVisitor {
        void VisitNode(Node n);
        void VisitNil(NilNode n);
        void VisitLiteral(LiteralNode n);
        void VisitSymbol(SymbolNode n);
        void VisitAddSub(AddSubNode n);
        void VisitMulDiv(MulDivNode n);
        void VisitPow(PowNode n);
        void VisitNegate(NegateNode n);
        void VisitFx(FxNode n);
        void VisitRelational(RelationalNode n);
        void VisitLogic(LogicNode n);
        void VisitLogicNot(LogicNotNode n);
    }
}
