/*
 * Builds a One<T> from a single value and gives by-reference access to its only item.
 */
using System;

namespace CalvoMex.Collections
{
    public static class One
    {
        public static One<T> Repeat<T>(T item) => item;
        public static One<T> Create<T>(T item1) => item1;

        /// <summary>
        /// The ref return lets callers write into the stored item; any index other than 0 throws.
        /// </summary>
        public static ref T At<T>(this ref One<T> one, int index)
        {
            switch (index)
            {
                case 0: return ref one.Tuple.Item1;
                default: throw new ArgumentOutOfRangeException(nameof(index), index, "Index must be 0.");
            }
        }
    }
}
