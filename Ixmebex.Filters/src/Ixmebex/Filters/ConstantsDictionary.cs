/*
 * A NodeSymbolDictionary subtype that adds no members or behaviour of its own.
 */
using MathExpr;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    public class ConstantsDictionary : NodeSymbolDictionary
    {
        public ConstantsDictionary()
        {
        }

    }
}
