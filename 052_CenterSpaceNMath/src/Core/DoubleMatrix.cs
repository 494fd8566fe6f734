/*
 * Wraps a MathNet dense matrix in a class that keeps its own row and column counts, so calling
 * code can use matrix operators, element and range indexers, resizing and a few linear algebra
 * routines. A null inner matrix stands for an empty matrix. Constructors, operators and Identity
 * leave it null when a size is zero or an operand is empty, instead of throwing. Range indexers
 * and Resize copy blocks between MathNet storages. The implicit conversions and the copy
 * constructor pass the same inner matrix along, so two wrappers can share one set of elements.
 * NMathFunctions reaches Inverse and Determinant through this class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CenterSpace.NMath.Core
{
    public class DoubleMatrix
    {
        #region Fields

        /// <summary>
        /// Backing MathNet matrix; null means empty, and every operator and indexer reads it
        /// directly.
        /// </summary>
        internal Matrix<double> m_matrix;
        /// <summary>
        /// Row count kept beside the inner matrix; it is what Rows reports, and it can be set even
        /// while m_matrix is null, for example by Resize(0, 4) or by the fill constructor with a
        /// zero size.
        /// </summary>
        private int m_rows;
        private int m_cols;

        #endregion // Fields

        #region Construction

        protected DoubleMatrix(SerializationInfo si, StreamingContext context)
        {
        }

        public DoubleMatrix()
        {
            // enable empty matrix initializations
        }

        /// <summary>
        /// Copies the array into a new dense matrix only when both dimensions are positive; a 0 x 3
        /// array leaves the matrix empty, with Rows and Cols at zero.
        /// </summary>
        public DoubleMatrix(double[,] vals)
        {
            if (vals.GetLength(0) > 0 && vals.GetLength(1) > 0)
            {
                m_matrix = DenseMatrix.OfArray(vals);
                m_rows = vals.GetLength(0);
                m_cols = vals.GetLength(1);
            }
        }

        public DoubleMatrix(int m, int n)
        {
            if (m > 0 && n > 0)
            {
                m_matrix = new DenseMatrix(m, n);
                m_rows = m;
                m_cols = n;
            }
        }

        /// <summary>
        /// Takes the other wrapper's inner matrix reference, not its elements, so a later element
        /// write through either object is seen by both.
        /// </summary>
        public DoubleMatrix(DoubleMatrix vals)
        {
            m_matrix = vals.m_matrix;
            m_rows = vals.m_rows;
            m_cols = vals.m_cols;
        }

        /// <summary>
        /// Unlike the other sized constructors, this one stores m and n before the size check, so
        /// (0, 5, 1.0) gives an empty matrix whose Cols reports 5.
        /// </summary>
        public DoubleMatrix(int m, int n, double d)
        {
            m_rows = m;
            m_cols = n;

            if (m > 0 && n > 0)
            {
                this.m_matrix = DenseMatrix.Create(m, n, d);
            }
        }

        /// <summary>
        /// Wraps the given MathNet matrix without copying it; the sized constructor allocates a
        /// dense matrix first, which the assignment then replaces. A null input yields a null
        /// wrapper.
        /// </summary>
        public static implicit operator DoubleMatrix(Matrix<double> m1)
        {
            DoubleMatrix ret = null;
            if (m1 != null)
            {
                ret = new DoubleMatrix(m1.RowCount, m1.ColumnCount);
                ret.m_matrix = m1;
            }
            return ret;
        }

        /// <summary>
        /// Hands out the inner matrix itself, so changes made through the MathNet result appear in
        /// this wrapper; an empty wrapper converts to null.
        /// </summary>
        public static implicit operator Matrix<double>(DoubleMatrix m1)
        {
            Matrix<double> ret = null;
            if (m1 != null)
            {
                ret = m1.m_matrix;
            }
            return ret;
        }

        public virtual DoubleVector Clone()
        {
            return null;
        }

        #endregion // Construction

        #region Accessors

        public int Rows
        {
            get { return m_rows; }
        }


        public int Cols
        {
            get { return m_cols; }
        }

        /// <summary>
        /// Reads and writes go straight to the inner matrix, which must be non-empty; MathNet
        /// checks the bounds.
        /// </summary>
        public double this[int i, int j]
        {
            get { return this.m_matrix[i, j]; }
            set { this.m_matrix[i, j] = value; }
        }

        /// <summary>
        /// End indices are inclusive: Range(1, 3) on rows gives start 1 and length 1 + 3 - 1 = 3,
        /// covering rows 1, 2 and 3, while Range.All covers the full stored Rows or Cols.
        /// </summary>
        public DoubleMatrix this[Range rows, Range cols]
        {
            get
            {
                int nRStart;
                int nRLength;
                if (rows.IsAll)
                {
                    nRStart = 0;
                    nRLength = m_rows;
                }
                else
                {
                    nRStart = rows.Start;
                    nRLength = 1 + rows.End - rows.Start;
                }
                int nCStart;
                int nCLength;
                if (cols.IsAll)
                {
                    nCStart = 0;
                    nCLength = m_cols;
                }
                else
                {
                    nCStart = cols.Start;
                    nCLength = 1 + cols.End - cols.Start;
                }

                // The getter copies the block into a new dense matrix, so editing the result does
                // not change this matrix; a length of zero or less, as from Range(4, 3), returns
                // an empty matrix.
                DoubleMatrix subMatrix = new DoubleMatrix();
                if (nRLength > 0 && nCLength > 0)
                {
                    subMatrix.m_matrix = new DenseMatrix(nRLength, nCLength);
                    m_matrix.SubMatrix(nRStart, nRLength, nCStart, nCLength).CopyTo(subMatrix.m_matrix);
                }
                return subMatrix;
            }
            set
            {
                int nRStart;
                int nRLength;
                if (rows.IsAll)
                {
                    nRStart = 0;
                    nRLength = m_rows;
                }
                else
                {
                    nRStart = rows.Start;
                    nRLength = 1 + rows.End - rows.Start;
                }
                int nCStart;
                int nCLength;
                if (cols.IsAll)
                {
                    nCStart = 0;
                    nCLength = m_cols;
                }
                else
                {
                    nCStart = cols.Start;
                    nCLength = 1 + cols.End - cols.Start;
                }

                // Copies the top-left nRLength x nCLength block of value into this matrix starting
                // at (nRStart, nCStart). Value must be at least that large, and this matrix must
                // hold the target block. An empty value leaves this matrix unchanged.
                if (value.m_matrix != null)
                {
                    value.m_matrix.Storage.CopySubMatrixTo(m_matrix.Storage, 0, nRStart, nRLength, 0, nCStart, nCLength, ExistingData.Clear);
                }
            }
        }

        #endregion // Accessors

        #region Methods
        public virtual string ToString(String sFormat)
        {
            return this.m_matrix.ToString(sFormat, null);
        }

        public virtual void GetObjectData(SerializationInfo si,
            StreamingContext ctx)
        {
        }

        /// <summary>
        /// A zero dimension drops the storage but still records m and n as the counts. Otherwise a
        /// zeroed m x n matrix is allocated and the overlapping top-left block is copied in:
        /// resizing 3 x 4 to 2 x 6 keeps rows 0-1 and columns 0-3 and zero-fills columns 4-5.
        /// </summary>
        public void Resize(int m, int n)
        {
            if (n == 0 || m == 0)
            {
                m_matrix = null;
                m_rows = m;
                m_cols = n;
                return;
            }
            Matrix<double> temp = new DenseMatrix(m, n);
            if (m_matrix != null)
            {
                int nRowsToCopy = m_rows;
                int nColsToCopy = m_cols;
                if (m < nRowsToCopy)
                    nRowsToCopy = m;
                if (n < nColsToCopy)
                    nColsToCopy = n;
                m_matrix.Storage.CopySubMatrixTo(temp.Storage, 0, 0, nRowsToCopy, 0, 0, nColsToCopy, ExistingData.Clear);
            }
            m_matrix = temp;
            m_rows = m; m_cols = n;
        }
        #endregion

        #region RawMath

        /// <summary>
        /// Result counts come from c1's rows and c2's columns even when either side is empty and no
        /// product is computed; when both are present, MathNet checks that c1.Cols matches c2.Rows.
        /// </summary>
        public static DoubleMatrix operator *(DoubleMatrix c1, DoubleMatrix c2)
        {
            DoubleMatrix ret = new DoubleMatrix();
            ret.m_rows = c1.Rows;
            ret.m_cols = c2.Cols;
            if (c1.m_matrix != null && c2.m_matrix != null)
            {
                ret.m_matrix = c1.m_matrix * c2.m_matrix;
            }
            return ret;
        }
        public static DoubleMatrix operator *(DoubleMatrix c1, double d)
        {
            DoubleMatrix ret = new DoubleMatrix();
            ret.m_rows = c1.Rows;
            ret.m_cols = c1.Cols;
            if (c1.m_matrix != null)
            {
                ret.m_matrix = c1.m_matrix * d;
            }
            return ret;
        }

        /// <summary>
        /// Counts are taken from c1; the element-wise sum requires equal shapes, which MathNet
        /// enforces.
        /// </summary>
        public static DoubleMatrix operator +(DoubleMatrix c1, DoubleMatrix c2)
        {
            DoubleMatrix ret = new DoubleMatrix();
            ret.m_rows = c1.Rows;
            ret.m_cols = c1.Cols;
            if (c1.m_matrix != null && c2.m_matrix != null)
            {
                ret.m_matrix = c1.m_matrix + c2.m_matrix;
            }
            return ret;
        }

        public static DoubleMatrix operator -(DoubleMatrix c1, DoubleMatrix c2)
        {
            DoubleMatrix ret = new DoubleMatrix();
            ret.m_rows = c1.Rows;
            ret.m_cols = c1.Cols;
            if (c1.m_matrix != null && c2.m_matrix != null)
            {
                ret.m_matrix = c1.m_matrix - c2.m_matrix;
            }
            return ret;
        }

        #endregion // RawMath

        #region Matrix Specific

        /// <summary>
        /// A size of zero or less returns an empty matrix with zero counts.
        /// </summary>
        public static DoubleMatrix Identity(int nSize)
        {
            DoubleMatrix ret = new DoubleMatrix();
            if (nSize > 0)
            {
                ret.m_matrix = DenseMatrix.CreateIdentity(nSize);
                ret.m_rows = nSize;
                ret.m_cols = nSize;
            }
            return ret;
        }

        // use NMathFunctions.Inverse instead of this function
        internal DoubleMatrix Inverse()
        {
            // Needs a non-empty matrix; the result keeps the same counts, since only square
            // matrices can be inverted.
            DoubleMatrix inv = new DoubleMatrix();

            inv.m_matrix = this.m_matrix.Inverse();
            inv.m_rows = this.m_rows;
            inv.m_cols = this.m_cols;
            return inv;
        }

        // use NMathFunctions.Determinant instead of this function
        internal double Determinant()
        {
            return this.m_matrix.Determinant();
        }

        public double ConditionNumber()
        {
            return this.m_matrix.ConditionNumber();
        }

        public static double ConditionNumberThreshold
        {
            get
            {
                return 1.0E+8;
            }
        }

        /// <summary>
        /// Swaps the stored counts, so a 2 x 5 matrix reports 5 x 2 after transposing.
        /// </summary>
        public DoubleMatrix Transpose()
        {
            DoubleMatrix transpose = new DoubleMatrix();
            transpose.m_matrix = this.m_matrix.Transpose();
            transpose.m_rows = this.m_cols;
            transpose.m_cols = this.m_rows;
            return transpose;
        }

        #endregion // Matrix Specific

        #region For Debugging

        public string ToTabDelimited()
        {
            if (m_matrix == null)
                return string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < m_matrix.RowCount; i++)
            {
                for (int j = 0; j < m_matrix.ColumnCount; j++)
                {
                    if (j > 0)
                        sb.Append('\t');
                    sb.Append(m_matrix[i, j]);
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns column i as a vector of length Rows; needs a non-empty matrix.
        /// </summary>
        public DoubleVector Col(int i)
        {
            DoubleVector ret = new DoubleVector();
            ret.m_vector = this.m_matrix.Column(i);
            return ret;
        }

        #endregion // For Debugging
    }



}
