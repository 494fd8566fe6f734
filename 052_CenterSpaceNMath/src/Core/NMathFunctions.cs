/*
 * Static entry points that forward to the DoubleMatrix and DoubleVector operators and methods.
 * They give callers one place for products, inverse, determinant, transpose and dot product, with
 * the same empty-operand behavior as those types.
 */
namespace CenterSpace.NMath.Core
{
    public class NMathFunctions
    {
        /// <summary>
        /// Product of two matrices.
        /// </summary>
        /// <param name="A">A <see cref="DoubleMatrix" /></param>
        /// <param name="B">A <see cref="DoubleMatrix" /></param>
        public static DoubleMatrix Product(DoubleMatrix A, DoubleMatrix B)
        {
            return A * B;
        }

        /// <summary>
        /// Product of matrix and vector.
        /// </summary>
        /// <param name="A">A <see cref="DoubleMatrix" /></param>
        /// <param name="B">A <see cref="DoubleVector" /></param>
        public static DoubleVector Product(DoubleMatrix A, DoubleVector B)
        {
            return A * B;
        }

        /// <summary>
        /// Inverse of matrix.
        /// </summary>
        /// <param name="A">A <see cref="DoubleMatrix" /></param>
        public static DoubleMatrix Inverse(DoubleMatrix A)
        {
            // Goes through the internal DoubleMatrix.Inverse, which this class can reach.
            return A.Inverse();
        }

        public static double Determinant(DoubleMatrix matrix)
        {
            return matrix.Determinant();
        }

        /// <summary>
        /// Vector dot product
        /// </summary>
        /// <param name="A">A <see cref="DoubleVector" /></param>
        /// <param name="B">A <see cref="DoubleVector" /></param>
        public static double Dot(DoubleVector A, DoubleVector B)
        {
            // If either vector is empty, the result is 0.0 instead of an exception; otherwise
            // MathNet requires equal lengths, for example (1, 2, 3) · (4, 5, 6) = 32.
            if (A.m_vector == null || B.m_vector == null)
            {
                return 0.0;
            }
            return A.m_vector.DotProduct(B.m_vector);
        }

        public static DoubleMatrix Transpose(DoubleMatrix A)
        {
            return A.Transpose();
        }
    }
}
