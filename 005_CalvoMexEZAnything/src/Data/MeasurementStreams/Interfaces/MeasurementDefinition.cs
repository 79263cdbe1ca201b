/*
 * Sets up measurement definitions as non-empty sets of dimensions. The guard rejects empty sets,
 * the equality helper compares the sets, and the abstract base runs the guard in its constructor.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces
{
    using System;

    public static class MeasurementDefinition
    {
        /// <summary>
        /// Throws when the set is empty and passes the set as the actual value; it returns the set
        /// so constructors can check and assign in one expression.
        /// </summary>
        internal static Dimension.Set GuardHasDimensions(Dimension.Set dimensions, string paramName)
        {
            if (dimensions.Count <= 0)
                throw new ArgumentOutOfRangeException(paramName, dimensions, "Must have at least one dimension.");

            return dimensions;
        }

        public static bool Equals<TLeft, TRight>(TLeft left, TRight right)
            where TLeft : IMeasurementDefinition
            where TRight : IMeasurementDefinition
        {
            // Null on either side gives false. Otherwise the result is whatever Dimension.Set's ==
            // operator gives for the two sets.
            return !(left is null) && !(right is null) && left.Dimensions == right.Dimensions;
        }

        public abstract class Base : IMeasurementDefinition
        {
            public Dimension.Set Dimensions { get; }

            internal Base(Dimension.Set dimensions)
            {
                this.Dimensions = MeasurementDefinition.GuardHasDimensions(dimensions, nameof(dimensions));
            }

            public override string ToString()
                => this.Dimensions.ToString();
        }
    }
}
