/*
 * Adds a Clock to a stream definition. Two descriptions are equal only when their measurement sets
 * and clocks both match.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces
{
    public static class StreamDescription
    {
        public static bool Equals<TLeft, TRight>(TLeft left, TRight right)
            where TLeft : IStreamDescription
            where TRight : IStreamDescription
        {
            // Short-circuits on the definition check, so Clock is read only when both arguments
            // are non-null.
            return StreamDefinition.Equals(left, right) && left.Clock == right.Clock;
        }

        public abstract class Base : StreamDefinition.Base, IStreamDescription
        {
            public Clock Clock { get; }

            internal Base(Clock clock, Measurement.Set measurements)
                : base(measurements)
            {
                this.Clock = clock;
            }

            public override string ToString()
                => $"@{this.Clock} {this.Measurements}";
        }
    }
}
