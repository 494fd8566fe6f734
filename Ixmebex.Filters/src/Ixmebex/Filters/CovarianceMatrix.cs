/*
 * Keeps a filter's covariance matrix, name and state list exactly as passed in, and exposes the
 * matrix and list through getters only; the name is never exposed.
 */
using System;
using System.Collections.Generic;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Covariance matrix of a single filter
    /// </summary>
    [Serializable]
    public class CovarianceMatrix
    {
        private string m_sFilterName;
        private CenterSpace.NMath.Core.DoubleMatrix m_P;
        private List<StateInfo> m_StateInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="CovarianceMatrix"/> class.
        /// </summary>
        /// <param name="sFilterName">Filter name</param>
        /// <param name="P">Covariance matrix</param>
        /// <param name="StateInfo">States covariance matrix information</param>
        public CovarianceMatrix(string sFilterName, CenterSpace.NMath.Core.DoubleMatrix P, List<StateInfo> StateInfo)
        {
            // Nothing is checked, so nulls, or a list whose length differs from the matrix size,
            // are stored as given.
            m_sFilterName = sFilterName;
            // The caller's matrix is shared rather than copied, so later changes on either side
            // show on both.
            m_P = P;
            m_StateInfo = StateInfo;
        }

        /// <summary>
        /// Gets the covariance matrix
        /// </summary>
        public CenterSpace.NMath.Core.DoubleMatrix P
        {
            get { return m_P; }
        }

        /// <summary>
        /// Gets the states covariance matrix information
        /// </summary>
        public List<StateInfo> StateInfo
        {
            // This is the stored list itself, so callers can still add or remove entries.
            get { return m_StateInfo; }
        }
    }
}
