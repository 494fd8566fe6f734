/*
 * Expression nodes keyed by symbol index, used to hand constant values for an equation's symbols.
 */
using System.Collections.Generic;

namespace MathExpr
{
    public class NodeSymbolDictionary : Dictionary<int, Node>
    {
    }
}
