using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    // The hand-written halves of the generated sets: building a set from its items, and the array
    // behind it (a default set is empty).

    public sealed partial class Measurement
    {
        public readonly partial struct Set
        {
            public Set(IEnumerable<Definition> definitions) : this(definitions.ToImmutableArray()) { }

            private ImmutableArray<Definition> Array => array.IsDefault ? ImmutableArray<Definition>.Empty : array;

            public byte Count => (byte)Array.Length;
        }
    }

    public sealed partial class Dimension
    {
        public readonly partial struct Set
        {
            public Set(IEnumerable<Definition> definitions) : this(definitions.ToImmutableArray()) { }

            private ImmutableArray<Definition> Array => array.IsDefault ? ImmutableArray<Definition>.Empty : array;
        }
    }

    public readonly partial struct Sample
    {
        public readonly partial struct Map
        {
            public Map(IEnumerable<Sample> samples) : this(samples.ToImmutableArray()) { }
        }
    }
}
