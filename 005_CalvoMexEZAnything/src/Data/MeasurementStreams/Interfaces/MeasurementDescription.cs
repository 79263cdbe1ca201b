/*
 * Adds a Clock to a measurement definition. Equality reuses the definition's null and dimension
 * check and then compares clocks.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces
{
    public static class MeasurementDescription
    {
        public static bool Equals<TLeft, TRight>(TLeft left, TRight right)
            where TLeft : IMeasurementDescription
            where TRight : IMeasurementDescription
        {
            // The clock is compared only after the definition check passes, which keeps null
            // arguments from being dereferenced.
            return MeasurementDefinition.Equals(left, right) && left.Clock == right.Clock;
        }

        public abstract class Base : MeasurementDefinition.Base, IMeasurementDescription
        {
            public Clock Clock { get; }

            internal Base(Clock clock, Dimension.Set dimensions)
                : base(dimensions)
            {
                this.Clock = clock;
            }

            public override string ToString()
                => $"@{this.Clock} {this.Dimensions}";
        }
    }
}
