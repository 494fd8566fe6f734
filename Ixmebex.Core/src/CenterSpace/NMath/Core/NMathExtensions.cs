/*
 * Extension methods on NMath matrices and vectors. They remove a row, a column or an element in
 * place by shifting the later blocks and resizing, compute an inverse and test invertibility by
 * the determinant, and dump values as text. A separate helper multiplies three matrices.
 */
using System;
using System.Linq;

namespace CenterSpace.NMath.Core
{
    /// <summary>
    /// NMath Extensions
    /// </summary>
    public static class NMathExtensions
    {
        /// <summary>
        /// Removes from the matrix specified row and column.
        /// </summary>
        /// <param name="matrix">The matrix</param>
        /// <param name="m">Remove this row</param>
        /// <param name="n">Remove this column</param>
        public static void RemoveAt(this DoubleMatrix matrix, int m, int n)
        {
            // With both indices negative the matrix is left unchanged. With only one negative,
            // just the row or just the column given by the other index is removed.
            if (m < 0 && n < 0)
            {
                return;//invalid input
            }
            //change in matrix size
            if (m >= 0 && n >= 0)
            {
                // m,n corner
                if (m < matrix.Rows - 1 && n > 0)
                    matrix[new Range(m, matrix.Rows - 2), new Range(0, n - 1)] = matrix[new Range(m + 1, matrix.Rows - 1), new Range(0, n - 1)];
                // m,0 corner
                if (n < matrix.Cols - 1 && m > 0)
                    matrix[new Range(0, m - 1), new Range(n, matrix.Cols - 2)] = matrix[new Range(0, m - 1), new Range(n + 1, matrix.Cols - 1)];
                // 0,0 corner
                if (m < matrix.Rows - 1 && n < matrix.Cols - 1)
                    matrix[new Range(m, matrix.Rows - 2), new Range(n, matrix.Cols - 2)] = matrix[new Range(m + 1, matrix.Rows - 1), new Range(n + 1, matrix.Cols - 1)];
                // The three block moves above shift the rows below m up and the columns right of n
                // left. For 3x3 with m = n = 0, only the last move runs: rows 1–2, columns 1–2 go
                // to rows 0–1, columns 0–1. The resize then drops the last row and column.
                matrix.Resize(matrix.Rows - 1, matrix.Cols - 1);
                return;
            }
            //change in row size
            else if (n < 0)
            {
                // Shifts every row below m up by one, so the last row holds a duplicate that the
                // resize then removes.
                if (m < matrix.Rows - 1 && matrix.Cols > 0)
                    matrix[new Range(m, matrix.Rows - 2), Range.All] = matrix[new Range(m + 1, matrix.Rows - 1), Range.All];
                matrix.Resize(matrix.Rows - 1, matrix.Cols);
                return;
            }
            //change in col size
            else
            {
                // Shifts every column right of n left by one before the last column is removed.
                if (n < matrix.Cols - 1 && matrix.Rows > 0)
                    matrix[Range.All, new Range(n, matrix.Cols - 2)] = matrix[Range.All, new Range(n + 1, matrix.Cols - 1)];
                matrix.Resize(matrix.Rows, matrix.Cols - 1);
                return;
            }
        }

        /// <summary>
        /// Removes the element at the specified index
        /// </summary>
        /// <param name="vector"></param>
        /// <param name="m"></param>
        public static void RemoveAt(this DoubleVector vector, int m)
        {
            // m corner
            if (m < vector.Length - 1)
                vector[new Range(m, vector.Length - 2)] = vector[new Range(m + 1, vector.Length - 1)];
            // For [a, b, c] with m = 0, the shift gives [b, c, c] and the resize leaves [b, c].
            vector.Resize(vector.Length - 1);
        }

        /// <summary>
        /// Compute inverse of a square matrix.
        /// </summary>
        /// <param name="matrix">A square matrix</param>
        /// <returns>The inverse of the matrix</returns>
        public static DoubleMatrix Inverse(this DoubleMatrix matrix)
        {
            return NMathFunctions.Inverse(matrix);
        }

        /// <summary>
        /// Compute if matrix is invertable
        /// </summary>
        /// <param name="matrix">A square matrix</param>
        /// <returns>True if invertable</returns>
        public static bool Invertable(this DoubleMatrix matrix)
        {
            // Double.Epsilon is the smallest positive double, so only a zero or subnormal
            // determinant counts as not invertible.
            return Math.Abs(NMathFunctions.Determinant(matrix)) > Double.Epsilon;
        }

        /// <summary>
        /// Ouput matrix to string for DEBUG and excsption handling
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static String Output(this DoubleMatrix matrix)
        {
            String output = "";
            if ((object)matrix == null) return "NULL";
            for (int i = 0; i < matrix.Rows; i++)
            {
                for (int j = 0; j < matrix.Cols; j++)
                    output += matrix[i, j].ToString("+0e+0 ;-0e+0 ;      ");
                output += "\r\n";
            }
            return output;
        }

        /// <summary>
        /// Output vector to a string
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static String Output(this DoubleVector vector)
        {
            String output = "";
            if ((object)vector == null) return "NULL";
            for (int i = 0; i < vector.Length; i++)
            {
                // Same sections without the trailing space, one element per line; zero prints as
                // five spaces.
                output += vector[i].ToString("+0e+0;-0e+0;     ");
                output += "\r\n";
            }
            return output;
        }
    }

    /// <summary>
    /// Additional utilities for NMathFunctions
    /// </summary>
    public static class NMathFunctions2
    {
        /// <summary>
        /// Returns the product of the DoubleMatrix objects.
        /// </summary>
        /// <param name="A">The first matrix.</param>
        /// <param name="B">The second matrix.</param>
        /// <param name="C">The third matrix.</param>
        /// <returns>The product of A*B*C.</returns>
        public static DoubleMatrix Product(DoubleMatrix A, DoubleMatrix B, DoubleMatrix C)
        {
            // B·C is formed first and then multiplied by A; unlike
            // TransformationHomogeneous.Product, the bottom row is not reset.
            return NMathFunctions.Product(A, NMathFunctions.Product(B, C));
        }
    }
}
