/*
 * Adds to DoubleMatrix the copy constructor, the resize helper and the determinant. The copy
 * constructor and ResizedCopy copy the visible view into new dense storage, so the result shares
 * nothing with the source; ResizedCopy keeps the overlapping top-left block and zero-fills the
 * rest.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CenterSpace.NMath.Core
{
    public partial class DoubleMatrix
    {
        /// <summary>
        /// Deep copy of the visible view of M; a matrix without storage gives one without storage
        /// of the same size.
        /// </summary>
        public DoubleMatrix(DoubleMatrix M)
        {
            m_rows = M.Rows;
            m_cols = M.Cols;
            if (M.m_matrix != null)
            {
                m_matrix = M.Extract();
            }
        }

        private Matrix<double> ResizedCopy(int m, int n)
        {
            if (m <= 0 || n <= 0)
            {
                return null;
            }
            Matrix<double> resized = new DenseMatrix(m, n);
            if (m_matrix != null)
            {
                int rows = Math.Min(m, Rows);
                int cols = Math.Min(n, Cols);
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < cols; j++)
                    {
                        resized[i, j] = this[i, j];
                    }
                }
            }
            return resized;
        }

        internal double Determinant()
        {
            return Extract().Determinant();
        }
    }
}
