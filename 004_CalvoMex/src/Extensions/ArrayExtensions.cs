using System;

namespace CalvoMex.Extensions
{
    /// <summary>
    /// Provides helper methods for manipulating .Net <see cref="Array"/> objects.
    /// </summary>
    public static class ArrayExtensions
    {
        #region Delegates

        /// <summary>
        /// A delegate for setting values in an array.
        /// </summary>
        /// <param name="indices">Array of indices corresponding to an element.</param>
        /// <returns>The value to be set at the element in the array.</returns>
        public delegate object ArraySelector(int[] indices);

        /// <summary>
        /// A delegate for performing an action on an array.
        /// </summary>
        /// <param name="indices">Array of indices corresponding to an element.</param>
        public delegate void ArrayAction(int[] indices);

        /// <summary>
        /// A delegate for converting the value of an element in an array.
        /// </summary>
        /// <param name="value">The value of the original element.</param>
        /// <returns>The converted value for the new array.</returns>
        public delegate object ArrayConverter(object value);

        #endregion Delegates

        #region SetAll

        /// <summary>
        /// Sets all items in the array by ranks.
        /// </summary>
        /// <remarks>
        /// Array format used for internal calculations.
        /// </remarks>
        /// <param name="array">Array to set all items in.</param>
        /// <param name="selector"><see cref="ArraySelector"/> delegate.</param>
        public static void SetAll(this Array array, ArraySelector selector) => SetAllRowMajor(array, selector);

        /// <summary>
        /// Sets all items in the array by ranks.
        /// </summary>
        /// <remarks>
        /// Array format used for internal calculations.
        /// </remarks>
        /// <param name="array">Array to set all items in.</param>
        /// <param name="selector"><see cref="ArraySelector"/> delegate.</param>
        public static void SetAllRowMajor(this Array array, ArraySelector selector) => ForEachRowMajor(array, indices => array.SetValue(selector(indices), indices));

        #endregion SetAll

        #region ForEach

        /// <summary>
        /// Performs an action on all elements in the array.
        /// </summary>
        /// <remarks>
        /// Array format used for internal calculations.
        /// </remarks>
        /// <param name="array">Array to iterate.</param>
        /// <param name="action"><see cref="ArrayAction"/> delegete.</param>
        public static void ForEach(this Array array, ArrayAction action) => ForEachRowMajor(array, action);

        /// <summary>
        /// Performs an action on all elements in the array.
        /// </summary>
        /// <remarks>
        /// Array format used for internal calculations.
        /// </remarks>
        /// <param name="array">Array to iterate.</param>
        /// <param name="action"><see cref="ArrayAction"/> delegete.</param>
        public static void ForEachRowMajor(this Array array, ArrayAction action)
        {
            // Guards against an empty array. Without it the do-while would call action once for an
            // element that does not exist.
            if (array.Length > 0)
            {
                // Walks indices like an odometer, with the last dimension fastest. A [2,3] array
                // visits (0,0), (0,1), (0,2), (1,0) and so on.
                int last = array.Rank - 1;
                var indices = new int[array.Rank];

                // Starts from each lower bound, so arrays that are not zero-based are covered.
                for (int d = 0; d < array.Rank; d++) indices[d] = array.GetLowerBound(d);

                do
                {
                    // Passes a copy, so an action that keeps or alters its indices cannot disturb
                    // the walk.
                    action((int[])indices.Clone());
                    indices[last]++;
                    int i = last;

                    // Carries an overflow into the previous dimension. Dimension 0 is never reset,
                    // and its overflow ends the outer loop.
                    while (i > 0 && indices[i] > array.GetUpperBound(i))
                    {
                        indices[i] = array.GetLowerBound(i);
                        indices[--i]++;
                    }
                }
                while (indices[0] <= array.GetUpperBound(0));
            }
        }

        #endregion ForEach

        #region ConvertAll

        /// <summary>
        /// Converts an array from one specific type to another.
        /// </summary>
        /// <param name="array">Array to convert.</param>
        /// <param name="elementType">Type of output element.</param>
        /// <param name="converter"><see cref="ArrayConverter"/> delegate.</param>
        /// <returns>A new array of converted elements.</returns>
        public static Array ConvertAll(this Array array, Type elementType, ArrayConverter converter)
        {
            // Keeps the source's lengths and lower bounds, so the same indices address both
            // arrays. Converter results must be assignable to elementType, or SetValue throws.
            var converted = Array.CreateInstance(elementType, array.GetLengths(), array.GetLowerBounds());

            converted.SetAll(indices => converter(array.GetValue(indices)));

            return converted;
        }

        #endregion ConvertAll

        #region GetLengths

        /// <summary>
        /// Gets the lengths of a specified array.
        /// </summary>
        /// <param name="array">Specified array.</param>
        /// <returns>An array of lengths in order of rank.</returns>
        public static int[] GetLengths(this Array array)
        {
            var lengths = new int[array.Rank];

            for (int d = 0; d < array.Rank; d++)
            {
                lengths[d] = array.GetLength(d);
            }

            return lengths;
        }

        #endregion GetLengths

        #region GetLowerBounds

        /// <summary>
        /// Gets the lower bounds of a specified array.
        /// </summary>
        /// <param name="array">Specified array.</param>
        /// <returns>An array of lower bounds in order of rank.</returns>
        public static int[] GetLowerBounds(this Array array)
        {
            var lowerBounds = new int[array.Rank];

            for (int d = 0; d < array.Rank; d++)
            {
                lowerBounds[d] = array.GetLowerBound(d);
            }

            return lowerBounds;
        }

        #endregion GetLowerBounds

        #region InBounds

        /// <summary>
        /// Determines if an array element is within the bounds of the spcified array.
        /// </summary>
        /// <param name="array">Specified array.</param>
        /// <param name="indices">Indices of array element.</param>
        /// <returns>True if the element is within the bounds of the array.</returns>
        public static bool InBounds(this Array array, int[] indices)
        {
            // A rank mismatch returns false rather than throwing.
            if (array.Rank != indices.Length) return false;

            for (int i = 0; i < indices.Length; i++)
            {
                if (indices[i] < array.GetLowerBound(i) || indices[i] > array.GetUpperBound(i)) return false;
            }

            return true;
        }

        #endregion InBounds

        #region Resize

        /// <summary>
        /// Resizes the bounds of the specified dimension to the specified length.
        /// </summary>
        /// <param name="array">Input array.</param>
        /// <param name="dimension">Dimension to resize.</param>
        /// <param name="length">Length to resize to.</param>
        /// <returns>A new array that is resized.</returns>
        public static Array Resize(this Array array, int dimension, int length)
        {
            if (dimension < 0 || dimension >= array.Rank) throw new IndexOutOfRangeException($"{nameof(dimension)} does not exist in array of rank {array.Rank}.");
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length), "Must be greater than or equal to 0.");

            int[] lengths = array.GetLengths();
            var lengthsResized = (int[])lengths.Clone();
            lengthsResized[dimension] = length;

            // With the length unchanged, a shallow clone is returned, so the caller always gets a
            // new array.
            if (lengths[dimension] == length) return (Array)array.Clone();

            Array resized = Array.CreateInstance(array.GetType().GetElementType(), lengthsResized, array.GetLowerBounds());

            // Iterates over the smaller array, so every visited index exists in both. Shrinking a
            // dimension from 5 to 3 copies indices 0–2, and growing from 3 to 5 leaves indices 3–4
            // at their default value.
            Array sample = lengths[dimension] > length ? resized : array;

            sample.ForEach(indices => resized.SetValue(array.GetValue(indices), indices));

            return resized;
        }

        #endregion Resize

        #region ToJagged < T >

        /// <summary>
        /// Converts a 2D array to a jagged array.
        /// </summary>
        /// <typeparam name="T">Specified type of array to conver.</typeparam>
        /// <param name="array">2D array to convert.</param>
        /// <returns>A jagged array.</returns>
        public static T[][] ToJagged<T>(this T[,] array)
        {
            // Throws for an empty array; otherwise each row gets GetLength(1) elements.
            if (array.Length <= 0) throw new ArgumentException("Two-dimensional array cannot be empty.");

            T[][] jagged = new T[array.GetLength(0)][];

            for (int rows = 0; rows < jagged.Length; rows++)
            {
                jagged[rows] = new T[array.GetLength(1)];

                for (int columns = 0; columns < jagged[rows].Length; columns++)
                {
                    jagged[rows][columns] = array[rows, columns];
                }
            }

            return jagged;
        }

        #endregion ToJagged < T >

        #region To2D < T >

        /// <summary>
        /// Converts a jagged array to a 2D array.
        /// </summary>
        /// <typeparam name="T">Specified type of array to convert.</typeparam>
        /// <param name="array">Jagged array to convert.</param>
        /// <returns>A 2D array.</returns>
        public static T[,] To2D<T>(this T[][] array)
        {
            if (array.Length == 0) throw new ArgumentException("Jagged array cannot be empty.");

            // The column count comes from the first row, and every other row must match it or an
            // ArgumentException is thrown.
            var my2D = new T[array.Length, array[0].Length];

            for (int rows = 0; rows < array.Length; rows++)
            {
                if (array[rows].Length != my2D.GetLength(1)) throw new ArgumentException("All sub-arrays must be the same length.");

                for (int columns = 0; columns < array[rows].Length; columns++)
                {
                    my2D[rows, columns] = array[rows][columns];
                }
            }

            return my2D;
        }

        #endregion To2D < T >

        #region Transpose < T >

        /// <summary>
        /// Flips a matrix over its diagonal.
        /// </summary>
        /// <typeparam name="T">Specified type of array to transpose.</typeparam>
        /// <param name="array">2D array to transpose.</param>
        /// <returns>A transposed 2D array.</returns>
        public static T[,] Transpose<T>(this T[,] array)
        {
            // An m-by-n matrix becomes n-by-m, with transposed[r, c] = array[c, r]; for example,
            // 2×3 becomes 3×2.
            int m = array.GetLength(0);
            int n = array.GetLength(1);

            var transposed = new T[n, m];

            for (int rows = 0; rows < n; rows++)
            {
                for (int cols = 0; cols < m; cols++)
                {
                    transposed[rows, cols] = array[cols, rows];
                }
            }

            return transposed;
        }

        #endregion Transpose < T >

        #region Multiply

        /// <summary>
        /// Performs matrix multiplication.
        /// </summary>
        /// <param name="matrix1">First array to multiply.</param>
        /// <param name="matrix2">Second array to mulitply.</param>
        /// <returns>A 2D array.</returns>
        /// <exception cref="InvalidOperationException">The column count of the first matrix differs from the row count of the second.</exception>
        public static double[,] Multiply(this double[,] matrix1, double[,] matrix2)
        {
            int mRows1 = matrix1.GetLength(0);
            int nColums1 = matrix1.GetLength(1);

            int mRows2 = matrix2.GetLength(0);
            int nColums2 = matrix2.GetLength(1);

            // The inner dimensions must agree: 2×3 times 3×4 gives 2×4.
            if (nColums1 != mRows2) throw new InvalidOperationException("Product is undefined. n columns of first matrix must equal to n rows of second matrix");

            // New double arrays start at zero, so the += below accumulates each dot product from
            // 0.
            var newmatrix = new double[mRows1, nColums2];

            for (int rows = 0; rows < mRows1; rows++)
            {
                for (int cols2 = 0; cols2 < nColums2; cols2++)
                {
                    for (int cols1 = 0; cols1 < nColums1; cols1++)
                    {
                        newmatrix[rows, cols2] += matrix1[rows, cols1] * matrix2[cols1, cols2];
                    }
                }
            }

            return newmatrix;
        }

        #endregion Multiply
    }
}
