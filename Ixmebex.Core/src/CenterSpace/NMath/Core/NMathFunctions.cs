/*
 * Adds the dot product, transpose and determinant to NMathFunctions. Each works on the visible
 * view of its arguments.
 */
namespace CenterSpace.NMath.Core
{
    public partial class NMathFunctions
    {
        /// <summary>
        /// Sum of the element-wise products; the vectors must have the same length.
        /// </summary>
        public static double Dot(DoubleVector A, DoubleVector B)
        {
            if (A.Length != B.Length)
            {
                throw new System.ArgumentException("Vectors must have the same length.");
            }
            double sum = 0.0;
            for (int i = 0; i < A.Length; i++)
            {
                sum += A[i] * B[i];
            }
            return sum;
        }

        public static DoubleMatrix Transpose(DoubleMatrix A)
        {
            return A.Transpose();
        }

        public static double Determinant(DoubleMatrix A)
        {
            return A.Determinant();
        }
    }
}
