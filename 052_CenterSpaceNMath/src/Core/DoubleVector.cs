/*
 * Wraps a MathNet vector so calling code can build vectors, index single elements or inclusive
 * ranges, resize, combine vectors with arithmetic and matrix-vector operators, and take the
 * two-norm. A null inner vector stands for an empty vector: Length reports zero, and the operators
 * return an empty result instead of calling MathNet. The range indexers and Resize copy elements,
 * and Clone makes an independent copy. The copy constructor and the implicit conversions share the
 * same inner vector. The matrix-vector product lives here and reads DoubleMatrix's internal matrix
 * directly.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// A mathematical vector.
    /// </summary>
    public class DoubleVector
    {
        #region Fields

        /// <summary>
        /// Backing MathNet vector; null means empty. Unlike DoubleMatrix, no separate length is
        /// stored, so Length is always derived from it.
        /// </summary>
        internal Vector<double> m_vector;

        #endregion // Fields

        #region Construction

        public DoubleVector(SerializationInfo si,
            StreamingContext context)
        {
        }

        /// <summary> 
        /// Default Constructor. Produces an empty vector.
        /// </summary>
        public DoubleVector()
        {
            // enable empty vector initialization
        }

        /// <summary>
        /// Initializes a <see cref="DoubleVector"/> object from a 1-D System.Array.
        /// </summary>
        /// <param name="vals">1-D System.Array</param>
        public DoubleVector(double[] vals)
        {
            // An empty array leaves the vector empty rather than creating a zero-length MathNet
            // vector.
            if (vals.Count() > 0)
            {
                m_vector = DenseVector.OfArray(vals);
            }
        }

        /// <summary>
        /// Initializes a <see cref="DoubleVector"/> object of length <paramref 
		/// name="length"/>.
        /// </summary>
        /// <param name="length">Length of vector</param>
        public DoubleVector(int length)
        {
            if (length > 0)
            {
                m_vector = new DenseVector(length);
            }
        }

        /// <summary>
        /// Initializes a <see cref="DoubleVector"/> object from another <see 
		/// cref="DoubleVector"/> object.
        /// </summary>
        /// <param name="vals">A <see cref="DoubleVector"/> object.</param>
        public DoubleVector(DoubleVector vals)
        {
            // Shares the other wrapper's inner vector, so element writes through either are
            // visible in both; use Clone for an independent copy.
            m_vector = vals.m_vector;
        }

        /// <summary>
        /// Initializes a <see cref="DoubleVector"/> object and fills to specific 
		/// values.
        /// </summary>
        /// <param name="a">first element value in vector.</param>
        /// <param name="b">second element value in vector.</param>
        /// <param name="c">third element value in vector.</param>
        public DoubleVector(double a, double b, double c)
        {
            // Always produces a three-element vector holding a, b and c in that order.
            m_vector = new DenseVector(3);
            m_vector[0] = a;
            m_vector[1] = b;
            m_vector[2] = c;
        }

        /// <summary>
        /// Initializes a <see cref="DoubleVector"/> object of length <paramref 
		/// name="length"/> and assigns all values <paramref name="d"/>.
        /// </summary>
        /// <param name="length">Length of vector</param>
        /// <param name="d">value to use to fill vector</param>
        public DoubleVector(int length, double d)
        {
            if (length > 0)
            {
                m_vector = DenseVector.Create(length, d);
            }
        }



        /// <summary>
        /// Wraps the MathNet vector itself without copying; a null input gives a null wrapper
        /// rather than an empty one.
        /// </summary>
        public static implicit operator DoubleVector(Vector<double> v1)
        {
            DoubleVector ret = null;
            if (v1 != null)
            {
                ret = new DoubleVector();
                ret.m_vector = v1;
            }
            return ret;
        }

        public static implicit operator Vector<double>(DoubleVector v1)
        {
            Vector<double> ret = null;
            if (v1 != null)
            {
                ret = v1.m_vector;
            }
            return ret;
        }

        /// <summary>
        /// Returns a deep copy of object.
        /// </summary>
        public virtual DoubleVector Clone()
        {
            DoubleVector v = new DoubleVector();
            // Needs a non-empty vector; the inner MathNet vector is cloned, so the copy shares no
            // elements with this one.
            v.m_vector = this.m_vector.Clone();
            return v;
        }

        #endregion // Construction

        #region Accessors

        /// <summary>
        /// Vector length.
        /// </summary>
        public int Length
        {
            get
            {
                if (m_vector == null)
                {
                    return 0;
                }
                else
                {
                    return m_vector.Count;
                }
            }
        }

        /// <summary>
        /// Indexes the inner vector directly; an empty vector has no elements to read or write.
        /// </summary>
        public double this[int i]
        {
            get { return this.m_vector[i]; }
            set { this.m_vector[i] = value; }
        }

        /// <summary>
        /// End is inclusive, so Range(2, 5) yields start 2 and length 4, while Range.All spans
        /// Length elements. The getter copies into a new dense vector, and a non-positive length
        /// such as Range(3, 2) gives an empty vector.
        /// </summary>
        public DoubleVector this[Range range]
        {
            get
            {
                int nStart;
                int nLength;
                if (range.IsAll)
                {
                    nStart = 0;
                    nLength = this.Length;
                }
                else
                {
                    nStart = range.Start;
                    nLength = 1 + range.End - range.Start;
                }

                DoubleVector subVector = new DoubleVector();
                if (nLength > 0)
                {
                    subVector.m_vector = new DenseVector(nLength);
                    m_vector.CopySubVectorTo(subVector.m_vector, nStart, 0, nLength);
                }
                return subVector;
            }
            set
            {
                int nStart;
                int nLength;
                if (range.IsAll)
                {
                    nStart = 0;
                    nLength = this.Length;
                }
                else
                {
                    nStart = range.Start;
                    nLength = 1 + range.End - range.Start;
                }
                // Writes the first nLength elements of value into this vector starting at nStart.
                // Value needs at least nLength elements, and this vector must reach index nStart +
                // nLength - 1. An empty value leaves this vector unchanged.
                if (value.m_vector != null)
                {
                    value.m_vector.CopySubVectorTo(m_vector, 0, nStart, nLength);
                }
            }
        }


        #endregion // Accessors

        #region RawMath

        /// <summary>
        /// If either operand is empty, the sum is empty; otherwise MathNet requires equal lengths.
        /// </summary>
        public static DoubleVector operator +(DoubleVector c1, DoubleVector c2)
        {
            DoubleVector ret = new DoubleVector();
            if (c1.m_vector != null && c2.m_vector != null)
            {
                ret.m_vector = c1.m_vector + c2.m_vector;
            }
            return ret;
        }

        public static DoubleVector operator *(double d, DoubleVector c2)
        {
            DoubleVector ret = new DoubleVector();
            if (c2.m_vector != null)
            {
                ret.m_vector = d * c2.m_vector;
            }
            return ret;
        }

        public static DoubleVector operator *(DoubleVector c2, double d)
        {
            DoubleVector ret = new DoubleVector();
            if (c2.m_vector != null)
            {
                ret.m_vector = c2.m_vector * d;
            }
            return ret;
        }

        /// <summary>
        /// Divides every element by d; an empty vector stays empty.
        /// </summary>
        public static DoubleVector operator /(DoubleVector c2, double d)
        {
            DoubleVector ret = new DoubleVector();
            if (c2.m_vector != null)
            {
                ret.m_vector = c2.m_vector / d;
            }
            return ret;
        }

        public static DoubleVector operator -(DoubleVector c1, DoubleVector c2)
        {
            DoubleVector ret = new DoubleVector();
            if (c1.m_vector != null && c2.m_vector != null)
            {
                ret.m_vector = c1.m_vector - c2.m_vector;
            }
            return ret;
        }
        #endregion // RawMath

        #region Vector Methods
        /// <summary>
        /// Formatted output of object to string.
        /// </summary>
        public virtual string ToString(String sFormat)
        {
            return this.m_vector.ToString(sFormat, null);
        }

        public virtual void GetObjectData(SerializationInfo si,
            StreamingContext ctx)
        {
        }

        /// <summary>
        /// Resize vector to new size.
        /// </summary>
        /// <param name="nSize">New vector length.</param>
        public DoubleVector Resize(int nSize)
        {
            // Zero drops the storage. Otherwise a zeroed vector of nSize is allocated and the
            // overlap is copied: [1, 2, 3] resized to 5 becomes [1, 2, 3, 0, 0], and resized to 2
            // becomes [1, 2]. Returns this so calls can be chained.
            if (nSize == 0)
            {
                m_vector = null;
            }
            else
            {
                Vector<double> temp = new DenseVector(nSize);
                if (m_vector != null)
                {
                    int nVecElsToCopy = m_vector.Count;

                    if (nSize < nVecElsToCopy)
                        nVecElsToCopy = nSize;
                    m_vector.CopySubVectorTo(temp, 0, 0, nVecElsToCopy);
                }

                m_vector = temp;
            }
            return this;
        }
        #endregion

        #region RawMath

        /// <summary>
        /// A non-empty m x n matrix times a vector of length n gives a vector of length m; an empty
        /// operand gives an empty vector.
        /// </summary>
        public static DoubleVector operator *(DoubleMatrix c1, DoubleVector c2)
        {
            DoubleVector ret = new DoubleVector();
            if (c1.m_matrix != null && c2.m_vector != null)
            {
                ret.m_vector = c1.m_matrix * c2.m_vector;
            }
            return ret;
        }

        #endregion // RawMath

        #region Vector Specific

        /// <summary>
        /// Returns the two-norm of the vector.
        /// </summary>
        public double TwoNorm()
        {
            // Euclidean length, the square root of the sum of squares: (3, 4) gives 5.
            return this.m_vector.L2Norm();
        }
        #endregion

    }
}
