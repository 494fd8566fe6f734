/*
 * Adds to DoubleVector the array, copy and three-element constructors, Clone, Resize, the
 * two-norm, value equality and an indexer taking a Range. The Range getter returns a view that
 * shares this vector's storage; the setter copies value element by element in ascending order, so
 * shifting a block down onto itself, as RemoveAt does, reads each element before overwriting it.
 */
using System;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CenterSpace.NMath.Core
{
    public partial class DoubleVector
    {
        public DoubleVector(double[] vals)
        {
            m_cols = 1;
            if (vals.Length > 0)
            {
                m_matrix = DenseMatrix.OfColumnMajor(vals.Length, 1, vals);
                m_rows = vals.Length;
            }
        }

        /// <summary>
        /// Deep copy of the visible elements of v.
        /// </summary>
        public DoubleVector(DoubleVector v) : base(v)
        {
        }

        public DoubleVector(double a, double b, double c) : this(new double[] { a, b, c })
        {
        }

        public DoubleVector Clone()
        {
            return new DoubleVector(this);
        }

        /// <summary>
        /// Keeps the first elements up to the new length and zero-fills any added ones; returns
        /// this vector.
        /// </summary>
        public DoubleVector Resize(int n)
        {
            Resize(n, 1);
            return this;
        }

        public double TwoNorm()
        {
            double sum = 0.0;
            for (int i = 0; i < Length; i++)
            {
                sum += this[i] * this[i];
            }
            return Math.Sqrt(sum);
        }

        public static DoubleVector Subtract(DoubleVector a, DoubleVector b)
        {
            return a - b;
        }

        public DoubleVector this[Range range]
        {
            get { return this[range, 0]; }
            set
            {
                int n = range.IsAll ? Length : range.Number;
                for (int i = 0; i < n; i++)
                {
                    this[range.Start + i * range.Stride] = value[i];
                }
            }
        }

        /// <summary>
        /// Equal when o is a DoubleVector of the same length holding the same values.
        /// </summary>
        public override bool Equals(object o)
        {
            DoubleVector v = o as DoubleVector;
            if ((object)v == null || v.Length != Length)
            {
                return false;
            }
            for (int i = 0; i < Length; i++)
            {
                if (!this[i].Equals(v[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return Length;
        }
    }
}
