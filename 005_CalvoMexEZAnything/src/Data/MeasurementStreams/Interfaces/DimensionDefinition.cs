/*
 * Holds the name-and-units equality rule and an abstract base that any dimension definition can
 * build on; the base requires a non-null name and units.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces
{
    using System;

    public static class DimensionDefinition
    {
        public static bool Equals<TLeft, TRight>(TLeft left, TRight right)
            where TLeft : IDimensionDefinition
            where TRight : IDimensionDefinition
        {
            // If either side is null the result is false, so even two nulls compare unequal.
            // Strings compare with ==, which is ordinal and case-sensitive.
            return !(left is null) && !(right is null) && left.Name == right.Name && left.Units == right.Units;
        }

        public abstract class Base : IDimensionDefinition
        {
            public string Name { get; }

            public string Units { get; }

            public Base(string name, string units)
            {
                this.Name = name ?? throw new ArgumentNullException(nameof(name));
                this.Units = units ?? throw new ArgumentNullException(nameof(units));
            }

            public override string ToString()
                => $"\"{this.Name}\" ({this.Units})";
        }
    }
}
