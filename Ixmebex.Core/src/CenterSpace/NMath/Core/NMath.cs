/*
 * Provides a small matrix and vector layer on MathNet.Numerics. DoubleMatrix holds a MathNet
 * Matrix<double> plus an optional row Slice and column Slice, and DoubleVector is a DoubleMatrix
 * with one column. Slice indexers return views that share the parent's storage, so writing through
 * a view changes the parent. Every arithmetic operator and every NMathFunctions call first copies
 * the visible view into a new dense matrix with Extract, so its result owns new storage. Slicing a
 * view that is already sliced in the same dimension throws NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System.Runtime.Serialization;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.LinearAlgebra.Storage;

namespace CenterSpace.NMath.Core
{
    public partial class DoubleMatrix
    {
        /// <summary>
        /// Storage shared by every view taken from this matrix. It is null when the matrix was
        /// created empty or with a non-positive size.
        /// </summary>
        internal Matrix<double> m_matrix;

        protected int m_rows;      // the number of rows in this matrix

        protected int m_cols;      // the number of cols in this matrix

        /// <summary>
        /// When not Slice.All, view row i maps to storage row Start + i * Stride, and Rows reports
        /// the slice's Number instead of m_rows. m_colSlice does the same for columns.
        /// </summary>
        protected Slice m_rowSlice = CenterSpace.NMath.Core.Slice.All;

        protected Slice m_colSlice = CenterSpace.NMath.Core.Slice.All;

        /// <summary>
        /// Leaves the matrix empty; no stored state is read back, and GetObjectData writes none.
        /// </summary>
        protected DoubleMatrix(SerializationInfo si, StreamingContext context)
        {
        }

        public DoubleMatrix()
        {
        }

        /// This routine creates a matrix[m,n] with data elements all
        /// set to zero.
        public DoubleMatrix(int m, int n)
        {
            // A non-positive size leaves storage null and Rows and Cols zero.
            if (m > 0 && n > 0)
            {
                this.m_matrix = new DenseMatrix(m, n);
                this.m_rows = m;
                this.m_cols = n;
            }
        }

        /// This routine creates a matrix[m,n] with data elements all
        /// set to d.
        public DoubleMatrix(int m, int n, double d)
        {
            // The requested size is recorded even when no storage is created.
            this.m_rows = m;
            this.m_cols = n;
            if (m > 0 && n > 0)
            {
                this.m_matrix = DenseMatrix.Create(m, n, d);
            }
        }

        public override string ToString()
        {
            // Prints only the visible view, through a dense copy, with MathNet's default
            // formatting.
            return Extract().ToString(null, null);
        }

        public int Rows
        {
            get
            {
                if (m_rowSlice.IsAll) return m_rows;
                else return m_rowSlice.Number;
            }
        }

        public int Cols
        {
            get
            {
                if (m_colSlice.IsAll) return m_cols;
                else return m_colSlice.Number;
            }
        }

        internal Matrix<double> Extract()
        {
            // Copies the visible view element by element through the indexer into a new dense
            // matrix. Results built from this copy never share storage with this matrix.
            Matrix<double> tmp = new DenseMatrix(Rows, Cols);
            for (int x = 0; x < Rows; x++)
            {
                for (int y = 0; y < Cols; y++)
                {
                    tmp[x, y] = this[x, y];
                }
            }
            return tmp;
        }

        // Provide a single element accessor.
        public double this[int i, int j]
        {
            get
            {
                // A view index i becomes Start + i * Stride in storage, and an unsliced dimension
                // uses the index directly. For example, a row slice starting at 2 with stride 3
                // maps view row 1 to storage row 5.
                int row = i;
                int col = j;

                if (!m_rowSlice.IsAll)
                {
                    row = m_rowSlice.Start + i * m_rowSlice.Stride;
                }
                if (!m_colSlice.IsAll)
                {
                    col = m_colSlice.Start + j * m_colSlice.Stride;
                }
                return m_matrix[row, col];
            }
            set
            {
                int row = i;
                int col = j;

                if (!m_rowSlice.IsAll)
                {
                    row = m_rowSlice.Start + i * m_rowSlice.Stride;
                }
                if (!m_colSlice.IsAll)
                {
                    col = m_colSlice.Start + j * m_colSlice.Stride;
                }
                m_matrix[row, col] = value;
            }
        }

        public DoubleVector this[Slice rows, int col]
        {
            get
            {
                // Returns a one-column view that shares storage. The row slice comes from the
                // argument or from this matrix, never both. The column becomes a one-element slice
                // so Cols is 1, and on a matrix already sliced by column, col is mapped through
                // that slice first.
                Slice rowSlice = m_rowSlice;
                if (!rows.IsAll && !m_rowSlice.IsAll) { throw new NotImplementedException(); }
                if (!rows.IsAll) { rowSlice = rows; }

                Slice colSlice = new Slice(col, 1, 1);
                if (!m_colSlice.IsAll) { colSlice = new Slice(m_colSlice.Start + col * m_colSlice.Stride, 1, 1); }
                return new DoubleVector() { m_matrix = m_matrix, m_rows = m_rows, m_cols = m_cols, m_rowSlice = rowSlice, m_colSlice = colSlice };
            }

            set
            {
                Slice rowSlice = m_rowSlice;
                if (!rows.IsAll && !m_rowSlice.IsAll) { throw new NotImplementedException(); }
                if (!rows.IsAll) { rowSlice = rows; }
                // An All slice is expanded to cover every stored row so the loop has a count.
                // value is read through its own indexer, so it may itself be a view, and it must
                // have exactly one column.
                if (rowSlice.IsAll) { rowSlice = new Slice(0, m_rows, 1); }
                if (value.Cols != 1) { throw new NotImplementedException(); }

                int c = col;
                if (!m_colSlice.IsAll) { c = m_colSlice.Start + col * m_colSlice.Stride; }

                for (int i = 0; i < rowSlice.Number; i++)
                {
                    m_matrix[rowSlice.Start + i * rowSlice.Stride, c] = value[i, 0];
                }
            }
        }

        public DoubleMatrix this[Slice rows, Slice cols]
        {
            get
            {
                Slice rowSlice = m_rowSlice;
                if (!rows.IsAll && !m_rowSlice.IsAll) { throw new NotImplementedException(); }
                if (!rows.IsAll) { rowSlice = rows; }

                Slice colSlice = m_colSlice;
                if (!cols.IsAll && !m_colSlice.IsAll) { throw new NotImplementedException(); }
                if (!cols.IsAll) { colSlice = cols; }

                return new DoubleVector() { m_matrix = m_matrix, m_rows = m_rows, m_cols = m_cols, m_rowSlice = rowSlice, m_colSlice = colSlice };
            }

            set
            {
                Slice rowSlice = m_rowSlice;
                if (!rows.IsAll && !m_rowSlice.IsAll) { throw new NotImplementedException(); }
                if (!rows.IsAll) { rowSlice = rows; }
                // Each All slice is expanded to the full stored size. value must supply at least
                // as many rows and columns as the selection covers.
                if (rowSlice.IsAll) { rowSlice = new Slice(0, m_rows, 1); }

                Slice colSlice = m_colSlice;
                if (!cols.IsAll && !m_colSlice.IsAll) { throw new NotImplementedException(); }
                if (!cols.IsAll) { colSlice = cols; }
                if (colSlice.IsAll) { colSlice = new Slice(0, m_cols, 1); }

                for (int i = 0; i < rowSlice.Number; i++)
                {
                    for (int j = 0; j < colSlice.Number; j++)
                    {
                        m_matrix[rowSlice.Start + i * rowSlice.Stride, colSlice.Start + j * colSlice.Stride] = value[i, j];
                    }
                }
            }
        }

        public virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
        {
        }

        /// <summary>
        /// ResizedCopy keeps the overlap of the visible view and zero-fills any new rows and
        /// columns. The copy no longer shares storage with earlier views, and both slices are
        /// cleared.
        /// </summary>
        public void Resize(int m, int n)
        {
            m_matrix = ResizedCopy(m, n);
            m_rows = m;
            m_cols = n;
            m_rowSlice = CenterSpace.NMath.Core.Slice.All;
            m_colSlice = CenterSpace.NMath.Core.Slice.All;
        }


        /// <summary>
        /// Multiplies element by element; NMathFunctions.Product gives the matrix product. The
        /// result takes c1's rows and c2's columns.
        /// </summary>
        public static DoubleMatrix operator *(DoubleMatrix c1, DoubleMatrix c2)
        {
            DoubleMatrix x = new DoubleMatrix();
            x.m_rows = c1.Rows;
            x.m_cols = c2.Cols;
            if (c1.m_matrix != null && c2.m_matrix != null)
            {
                x.m_matrix = c1.Extract().PointwiseMultiply(c2.Extract());
            }
            return x;
        }

        /// <summary>
        /// Multiplication operator. Multiplies every element of the matrix by a number.
        /// </summary>
        /// <param name="c1">The matrix to multiply.</param>
        /// <param name="d">The number to multiply each element by.</param>
        /// <returns>The scaled matrix.</returns>
        public static DoubleMatrix operator *(DoubleMatrix c1, double d)
        {
            DoubleMatrix x = new DoubleMatrix();
            x.m_rows = c1.Rows;
            x.m_cols = c1.Cols;
            if (c1.m_matrix != null)
            {
                x.m_matrix = c1.Extract() * d;
            }
            return x;
        }

        /// <summary>
        /// Addition operator. The values at corresponding indices are combined, i.e.,
        /// <c>a[i,j] + b[i,j]</c>.
        /// </summary>
        /// <param name="c1">The left matrix to add.</param>
        /// <param name="c2">The right matrix to add.</param>
        /// <returns>The sum of the matrices.</returns>
        public static DoubleMatrix operator +(DoubleMatrix c1, DoubleMatrix c2)
        {
            DoubleMatrix x = new DoubleMatrix();
            x.m_rows = c1.Rows;
            x.m_cols = c1.Cols;
            // If either operand has no storage, the result has its sizes set but no storage. The
            // same holds for the scalar product and for subtraction.
            if (c1.m_matrix != null && c2.m_matrix != null)
            {
                x.m_matrix = c1.Extract() + c2.Extract();
            }
            return x;
        }

        /// <summary>
        /// Subtraction operator. The values at corresponding indices are combined, i.e.,
        /// <c>a[i,j] - b[i,j]</c>.
        /// </summary>
        /// <param name="c1">The left matrix to subtract from.</param>
        /// <param name="c2">The right matrix to subtract.</param>
        /// <returns>The left matrix minus the right matrix.</returns>
        public static DoubleMatrix operator -(DoubleMatrix c1, DoubleMatrix c2)
        {
            DoubleMatrix x = new DoubleMatrix();
            x.m_rows = c1.Rows;
            x.m_cols = c1.Cols;
            if (c1.m_matrix != null && c2.m_matrix != null)
            {
                x.m_matrix = c1.Extract() - c2.Extract();
            }
            return x;
        }

        /// <summary>
		/// Returns a square identity matrix.
		/// </summary>
		/// <param name="nSize">The amount of rows and columns desired. It must be greater than zero.</param>
		/// <returns>An identity matrix of size <c>n X n</c>.</returns>
		/// <remarks>
		/// Contrary to what you might expect, this function returns a matrix with 1s on the
		/// diagonal and 0s everywhere else, not all 1s.
		/// </remarks>
		public static DoubleMatrix Identity(int nSize)
        {
            DoubleMatrix x = new DoubleMatrix();
            // A size of zero or less returns an empty matrix with no storage and zero size.
            if (nSize > 0)
            {
                x.m_matrix = DenseMatrix.CreateIdentity(nSize);
                x.m_rows = nSize;
                x.m_cols = nSize;
            }
            return x;
        }


        internal DoubleMatrix Inverse()
        {
            // Inverts a dense copy of the visible view, so the view must be square.
            return new DoubleMatrix() { m_matrix = Extract().Inverse(), m_rows = Rows, m_cols = Cols };
        }

        public DoubleMatrix Transpose()
        {
            // Rows and Cols swap in the result, which owns a new copy.
            return new DoubleMatrix() { m_matrix = Extract().Transpose(), m_rows = this.Cols, m_cols = this.Rows };
        }

        public string ToTabDelimited()
        {
            return ToString();
        }

        public DoubleVector Col(int i)
        {
            // Only an unsliced matrix can give a column view. The view shares storage, so writing
            // to it changes this matrix.
            if (!m_colSlice.IsAll || !m_rowSlice.IsAll) { throw new NotImplementedException(); }
            return new DoubleVector() { m_matrix = m_matrix, m_rows = m_rows, m_colSlice = new Slice(i, 1, 1) };
        }

        public DoubleVector Diagonal()
        {
            // The diagonal is copied into a new one-column matrix and does not share storage.
            return new DoubleVector() { m_matrix = Extract().Diagonal().ToColumnMatrix(), m_rows = Math.Min(Rows, Cols) };
        }

        public DoubleVector Slice(int rowStart, int colStart, int n, int rowStride, int colStride)
        {
            // Only colStride 0, a walk down a single column, is accepted. The result is the
            // shared-storage column view of n rows starting at rowStart.
            if (colStride != 0) { throw new NotImplementedException(); }
            return this[new Slice(rowStart, n, 1), colStart];
        }
    }

    public partial class DoubleVector : DoubleMatrix
    {
        public DoubleVector(SerializationInfo si, StreamingContext context)
        {
        }

        public DoubleVector()
        {
            // With no storage, Length is 0 until storage is assigned.
            this.m_cols = 1;
        }

        public DoubleVector(int length)
        {
            // A non-positive length gives a vector with no storage and Length 0.
            if (length > 0)
            {
                this.m_matrix = new DenseMatrix(length, 1);
                this.m_rows = length;
            }
            this.m_cols = 1;
        }

        public DoubleVector(double a, double b, double c, double d, double e, double f)
        {
            this.m_matrix = new DenseMatrix(6, 1);
            m_matrix[0, 0] = a;
            m_matrix[1, 0] = b;
            m_matrix[2, 0] = c;
            m_matrix[3, 0] = d;
            m_matrix[4, 0] = e;
            m_matrix[5, 0] = f;
            this.m_rows = 6;
            this.m_cols = 1;

        }

        public DoubleVector(int length, double d)
        {
            if (length > 0)
            {
                this.m_matrix = DenseMatrix.Create(length, 1, d);
                this.m_rows = length;
            }
            this.m_cols = 1;
        }

        public int Length
        {
            get
            {
                // Counts the rows of the view, or 0 when there is no storage.
                if (m_matrix == null) return 0;
                else return this.Rows;
            }
        }

        new public double this[int i]
        {
            // Element i is row i of column 0 of the view, so the matrix indexer applies any row
            // and column slice.
            get { return this[i, 0]; }
            set { this[i, 0] = value; }
        }

        public new DoubleVector this[Slice slice]
        {
            set
            {
                // Only a whole-vector assignment of equal length is supported. The values are
                // copied into the existing storage, so other views sharing it see them.
                if (!slice.IsAll) { throw new NotImplementedException(); }
                if (value.Rows != this.Rows) { throw new NotImplementedException(); }
                for (int i = 0; i < value.Rows; i++)
                {
                    m_matrix[m_rowSlice.Start + i * m_rowSlice.Stride, m_colSlice.Start] = value[i];
                }
            }
        }

        public static DoubleVector operator +(DoubleVector c1, DoubleVector c2)
        {
            DoubleVector result = new DoubleVector();
            // Mismatched lengths return an empty vector with Length 0 instead of throwing. The
            // same holds for -, * and / between two vectors.
            if (c1.Rows == c2.Rows)
            {
                result.m_matrix = c1.Extract() + c2.Extract();
                result.m_rows = c1.Rows;
            }
            return result;
        }

        public static DoubleVector operator *(double d, DoubleVector c2)
        {
            return new DoubleVector() { m_matrix = (d * c2.Extract()), m_rows = c2.Rows };
        }

        public static DoubleVector operator *(DoubleVector c2, double d)
        {
            return new DoubleVector() { m_matrix = (c2.Extract() * d), m_rows = c2.Rows };
        }

        public static DoubleVector operator /(DoubleVector c2, double d)
        {
            return new DoubleVector() { m_matrix = (c2.Extract() / d), m_rows = c2.Rows };
        }
        public static DoubleVector operator /(double d, DoubleVector c2)
        {
            // Each element becomes d divided by that element.
            return new DoubleVector() { m_matrix = (d / c2.Extract()), m_rows = c2.Rows };
        }

        public static DoubleVector operator /(DoubleVector c1, DoubleVector c2)
        {
            DoubleVector result = new DoubleVector();
            if (c1.Rows == c2.Rows)
            {
                // Element-wise quotient. Zero divisors follow double arithmetic and give an
                // infinity or NaN rather than an exception.
                result.m_matrix = c1.Extract().PointwiseDivide(c2.Extract());
                result.m_rows = c1.Rows;
            }
            return result;
        }

        public static DoubleVector operator -(DoubleVector c1, DoubleVector c2)
        {
            DoubleVector result = new DoubleVector();
            if (c1.Rows == c2.Rows)
            {
                result.m_matrix = c1.Extract() - c2.Extract();
                result.m_rows = c1.Rows;
            }
            return result;
        }

        public static DoubleVector operator *(DoubleVector c1, DoubleVector c2)
        {
            DoubleVector result = new DoubleVector();
            if (c1.Rows == c2.Rows)
            {
                // Element-wise product, not a dot product: (1, 2) times (3, 4) gives (3, 8).
                result.m_matrix = c1.Extract().PointwiseMultiply(c2.Extract());
                result.m_rows = c1.Rows;
            }
            return result;
        }

        public static DoubleVector operator -(DoubleVector c1, double c2)
        {
            // The scalar forms apply d to every element and always return a vector of the
            // operand's length.
            return new DoubleVector() { m_matrix = (c1.Extract() - c2), m_rows = c1.Rows };
        }

        public static DoubleVector operator +(DoubleVector c1, double c2)
        {
            return new DoubleVector() { m_matrix = (c1.Extract() + c2), m_rows = c1.Rows };
        }

        public static DoubleVector operator +(double c2, DoubleVector c1)
        {
            return new DoubleVector() { m_matrix = (c1.Extract() + c2), m_rows = c1.Rows };
        }

        public static DoubleVector operator -(double c2, DoubleVector c1)
        {
            // Each element becomes c2 minus that element.
            return new DoubleVector() { m_matrix = (c2 - c1.Extract()), m_rows = c1.Rows };
        }

        public static DoubleVector operator -(DoubleVector c1)
        {
            return new DoubleVector() { m_matrix = -c1.Extract(), m_rows = c1.Rows };
        }

        public new virtual void GetObjectData(SerializationInfo si, StreamingContext ctx)
        {
        }
    }

    public partial class NMathFunctions
    {
        public static DoubleMatrix Product(DoubleMatrix A, DoubleMatrix B)
        {
            // True matrix product of the visible views, so the inner sizes must agree. The storage
            // allocated by the constructor is replaced by the product.
            return new DoubleMatrix(A.Rows, B.Cols) { m_matrix = A.Extract() * (B.Extract()) };
        }

        public static DoubleVector Product(DoubleMatrix A, DoubleVector B)
        {
            // Matrix times column vector, giving A.Rows elements.
            return new DoubleVector(A.Rows) { m_matrix = A.Extract() * B.Extract() };
        }
        public static DoubleMatrix Inverse(DoubleMatrix A)
        {
            return A.Inverse();
        }

        public static DoubleVector Pow(DoubleVector p0, double p1)
        {
            // Raises each element to p1 in a new vector. An input with no storage gives a
            // zero-filled vector of its Rows, or an empty one when Rows is 0.
            DoubleVector x = new DoubleVector(p0.Rows);
            if (p0.m_matrix != null)
            {
                x.m_matrix = p0.Extract().PointwisePower(p1);
            }
            return x;
        }

        public static double Pow(double p0, double p1)
        {
            return Math.Pow(p0, p1);
        }

        public static DoubleVector Sqrt(DoubleVector p0)
        {
            DoubleVector x = new DoubleVector(p0.Rows);
            if (p0.m_matrix != null)
            {
                x.m_matrix = p0.Extract().PointwisePower(0.5);
            }
            return x;
        }

        public static DoubleVector Abs(DoubleVector p0)
        {
            // Abs, Cos and Sin each loop over a dense copy and write into a fresh vector of the
            // same length. Cos and Sin take radians.
            DoubleVector result = new DoubleVector(p0.Length);
            if (p0.m_matrix != null)
            {
                Matrix<double> m = p0.Extract();
                for (int i = 0; i < p0.Length; i++)
                {
                    result[i] = Math.Abs(m[i, 0]);
                }
            }
            return result;
        }

        public static double MaxAbsValue(DoubleVector xbar)
        {
            // Returns the largest magnitude in the vector, as a positive value.
            return xbar.Extract().Column(0).AbsoluteMaximum();
        }

        public static double Mean(DoubleVector b2W)
        {
            // Arithmetic mean, the sum divided by Length: (1, 2, 6) gives 3.
            return b2W.Extract().Column(0).Sum() / b2W.Length;
        }

        public static DoubleVector Cos(DoubleVector p0)
        {
            DoubleVector result = new DoubleVector(p0.Length);
            if (p0.m_matrix != null)
            {
                Matrix<double> m = p0.Extract();
                for (int i = 0; i < p0.Length; i++)
                {
                    result[i] = Math.Cos(m[i, 0]);
                }
            }
            return result;
        }

        public static DoubleVector Sin(DoubleVector p0)
        {
            DoubleVector result = new DoubleVector(p0.Length);
            if (p0.m_matrix != null)
            {
                Matrix<double> m = p0.Extract();
                for (int i = 0; i < p0.Length; i++)
                {
                    result[i] = Math.Sin(m[i, 0]);
                }
            }
            return result;
        }

        public static DoubleVector Sort(DoubleVector residual)
        {
            // Sorts an ascending copy; the input vector is unchanged.
            List<double> values = residual.Extract().Column(0).ToArray().ToList();
            values.Sort();

            DoubleVector result = new DoubleVector(residual.Length);
            for (int i = 0; i < residual.Length; i++)
            { result[i] = values[i]; }

            return result;
        }

        public static DoubleMatrix Pow(DoubleMatrix p0, double p1)
        {
            // Element-wise power, not a repeated matrix product: [[1,2],[3,4]] with p1 2 gives
            // [[1,4],[9,16]].
            DoubleMatrix x = new DoubleMatrix(p0.Rows, p0.Cols);
            if (p0.m_matrix != null)
            {
                x.m_matrix = p0.Extract().PointwisePower(p1);
            }
            return x;
        }

        public static DoubleVector Mean(DoubleMatrix m)
        {
            // One mean per column, the column sums divided by Rows: [[1,2],[3,4]] gives (2, 3).
            return new DoubleVector(m.Cols) { m_matrix = (m.Extract().ColumnSums().ToColumnMatrix()) / m.Rows };
        }
    }

    /// <summary>
    /// Adds only a parameterless constructor, which calls Slice's.
    /// </summary>
    public partial class Range : Slice
    {
        public Range() : base()
        { }
    }

}
