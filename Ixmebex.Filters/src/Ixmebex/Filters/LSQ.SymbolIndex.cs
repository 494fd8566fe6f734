/*
 * Maps a symbol family (e, n, z, h, ve, vn, vz) and a subindex to the matching SymbolIndex member,
 * so callers can choose the member from an integer at run time. Each method accepts only
 * subindices 0, 1 and 2. Any other value, including a negative one, throws a plain Exception.
 */
using System;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Usage of the symbol indexer results in statements such as i2 = Symbol.e(1) to create SymbolIndex objects
    /// </summary>
    static public class SymbolIndexer
    {
        /// <summary>
        /// Example: e(2) returns SymbolIndex.e2, while e(3) throws; the other six methods follow
        /// the same three-case pattern.
        /// </summary>
        static public SymbolIndex e(int nSubindex)
        {
            switch (nSubindex)
            {
                case 0: return SymbolIndex.e0;
                case 1: return SymbolIndex.e1;
                case 2: return SymbolIndex.e2;
                // Callers get a general Exception rather than an ArgumentOutOfRangeException, so
                // only a catch for Exception handles it.
                default: throw new Exception("Invalid subindex requested");
            }
        }

        static public SymbolIndex n(int nSubindex)
        {
            switch (nSubindex)
            {
                case 0: return SymbolIndex.n0;
                case 1: return SymbolIndex.n1;
                case 2: return SymbolIndex.n2;
                default: throw new Exception("Invalid subindex requested");
            }
        }

        static public SymbolIndex z(int nSubindex)
        {
            switch (nSubindex)
            {
                case 0: return SymbolIndex.z0;
                case 1: return SymbolIndex.z1;
                case 2: return SymbolIndex.z2;
                default: throw new Exception("Invalid subindex requested");
            }
        }

        static public SymbolIndex h(int nSubindex)
        {
            switch (nSubindex)
            {
                case 0: return SymbolIndex.h0;
                case 1: return SymbolIndex.h1;
                case 2: return SymbolIndex.h2;
                default: throw new Exception("Invalid subindex requested");
            }
        }

        /// <summary>
        /// The v-prefixed families use the same 0 to 2 range as e, n, z and h.
        /// </summary>
        static public SymbolIndex ve(int nSubindex)
        {
            switch (nSubindex)
            {
                case 0: return SymbolIndex.ve0;
                case 1: return SymbolIndex.ve1;
                case 2: return SymbolIndex.ve2;
                default: throw new Exception("Invalid subindex requested");
            }
        }

        static public SymbolIndex vn(int nSubindex)
        {
            switch (nSubindex)
            {
                case 0: return SymbolIndex.vn0;
                case 1: return SymbolIndex.vn1;
                case 2: return SymbolIndex.vn2;
                default: throw new Exception("Invalid subindex requested");
            }
        }

        static public SymbolIndex vz(int nSubindex)
        {
            switch (nSubindex)
            {
                case 0: return SymbolIndex.vz0;
                case 1: return SymbolIndex.vz1;
                case 2: return SymbolIndex.vz2;
                default: throw new Exception("Invalid subindex requested");
            }
        }
    }
}
