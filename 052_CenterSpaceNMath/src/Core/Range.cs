/*
 * Describes a span of indices for the DoubleMatrix and DoubleVector range indexers: either every
 * index, or an inclusive Start to End pair.
 */
using System;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// <para> Range construction determines a <see cref="DoubleMatrix" /> 
    /// subset or <see cref="DoubleVector" /> subset for element coordinates 
    /// beginning at index <see cref="Start" /> and ending at index <see 
    /// cref="End" />.</para>
    /// 
    /// <para> Special case ranges can be created with the <see cref="All" />
    /// property:</para>
    /// <list>
    /// <item> <term>Full arrays: <c>new Range()</c></term> </item>
    /// </list>
    /// </summary>
    public class Range
    {
        /// <summary>
        /// Construct a range over all indices
        /// </summary>
        public Range()
        {
            m_bAll = true;
        }

        /// <summary>
        /// Construct a range over indices from <paramref name="nStart"/>
        /// to <paramref name="nEnd"/>.
        /// </summary>
        public Range(int nStart, int nEnd)
        {
            // Both ends are inclusive and are not checked here; Range(2, 2) selects one index, and
            // Range(3, 1) makes the indexer getters return an empty result.
            Start = nStart;
            End = nEnd;
            m_bAll = false;
        }

        /// <summary>
        /// Set only by the constructors; when true, the indexers ignore Start and End, which stay
        /// at zero.
        /// </summary>
        bool m_bAll;
        internal bool IsAll
        {
            get { return this.m_bAll; }
        }
        public static Range All
        {
            // Returns a fresh full range on each call.
            get { return new Range(); }
        }
        /// <summary>
        /// Accesses the range starting index
        /// </summary>
        public int Start { get; set; }
        /// <summary>
        /// Accesses the range ending index
        /// </summary>
        public int End { get; set; }
    }

}
