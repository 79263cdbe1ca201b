/*
 * Adds a Clock to a dimension definition. Equality here means equal name and units plus an equal
 * clock.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces
{
    public static class DimensionDescription
    {
        public static bool Equals<TLeft, TRight>(TLeft left, TRight right)
            where TLeft : IDimensionDescription
            where TRight : IDimensionDescription
        {
            // The && stops early when the definition check fails, so Clock is never read from a
            // null argument.
            return DimensionDefinition.Equals(left, right) && left.Clock == right.Clock;
        }

        public abstract class Base : DimensionDefinition.Base, IDimensionDescription
        {
            public Clock Clock { get; }
            
            /// <summary>
            /// The internal constructor means only types in this assembly can derive from this
            /// base.
            /// </summary>
            internal Base(Clock clock, string name, string units)
                : base(name, units)
            {
                this.Clock = clock;
            }

            public override string ToString()
                => $"@{this.Clock} \"{this.Name}\" ({this.Units})";
        }
    }
}
