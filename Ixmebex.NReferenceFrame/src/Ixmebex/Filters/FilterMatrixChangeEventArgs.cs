/*
 * Serializable, immutable carrier of filter matrices already rendered as strings, one per public
 * readonly field, handed to IFilters.Fire_MatrixChanged.
 */
using System;

using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    /// <summary>
    /// EventArgs for when we fire duirng a cycle to indicate change of matrices
    /// </summary>
    [Serializable]
    public class FilterMatrixChangeEventArgs : EventArgs
    {
        public readonly String m_sP;
        public readonly String m_sx;
        public readonly String m_sH;
        public readonly String m_sz;
        public readonly String m_sR;
        public readonly String m_sExtraBox;

        /// <summary>
        /// Arguments map one-to-one onto the fields in the same order. Nothing is parsed or
        /// validated, so nulls and empty strings pass straight through.
        /// </summary>
        public FilterMatrixChangeEventArgs(String P, String x, String H, String z, String R, String ExtraBox)
        {
            m_sP = P;
            m_sx = x;
            m_sH = H;
            m_sz = z;
            m_sR = R;
            m_sExtraBox = ExtraBox;
        }
    }
}
