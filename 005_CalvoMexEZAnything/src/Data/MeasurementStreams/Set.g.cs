using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

#nullable enable
namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public partial class Dimension
    {
        public readonly partial struct Set : IEquatable<Set>, IEnumerable<Set.Pair>
        {
            private readonly ImmutableArray<Definition> array;
            private Set(ImmutableArray<Definition> array)
            {
                this.array = array;
            }

            public System.Byte Count
                => (System.Byte)Array.Length;


            public bool Has(Set.Key key)
                => key.Index >= 0 && key.Index < Array.Length;
            public CalvoMex.EZAnything.Data.MeasurementStreams.Dimension.Definition? TryGet(Set.Key key)
                => Has(key) ? Array[key.Index] : null;

            public CalvoMex.EZAnything.Data.MeasurementStreams.Dimension.Definition this[Set.Key key] => TryGet(key) ?? throw new KeyNotFoundException($"Set {{{this}}} does not have key: {key}.");
            public IEnumerable<CalvoMex.EZAnything.Data.MeasurementStreams.Dimension.Definition> Definitions => Array;
            public IEnumerable<Set.Key> Keys => Enumerable.Range(0, Count).Select(index => new Set.Key((System.Byte)index));

            public IEnumerator<Set.Pair> GetEnumerator()
                => Keys.Zip(Definitions, Set.Pair.Create).GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator()
                => GetEnumerator();

            public override string ToString()
                => $"({Count}) {{{string.Join("} | {", Array.AsEnumerable())}}}";

            public override bool Equals(object obj)
                => obj is Set other && Equals(other);
            public bool Equals(Set other)
                => StructuralComparisons.StructuralEqualityComparer.Equals(Array, other.Array);
            public override int GetHashCode()
                => -304334410 + Array.GetHashCode();

            public static bool operator ==(Set left, Set right) => left.Equals(right);
            public static bool operator !=(Set left, Set right) => !(left == right);


            internal static Payload ToPayload(Set set)
                => set;
            internal static Set FromPayload(Payload payload)
                => payload;

            public readonly struct Key : IEquatable<Key>
            {
                public System.Byte Index { get; }

                public Key(System.Byte index)
                {
                    Index = index;
                }

                public override string ToString() => Index.ToString();

                public Specifier Specify(Measurement.Set.Key measurement)
                    => new Specifier(measurement, this);

                public override bool Equals(object obj) => obj is Key other && Equals(other);
                public bool Equals(Key other) => Index == other.Index;
                public override int GetHashCode() => -2134847229 + Index.GetHashCode();

                public static bool operator ==(Key left, Key right) => left.Equals(right);
                public static bool operator !=(Key left, Key right) => !(left == right);

                internal static Payload ToPayload(Key key)
                    => key;
                internal static Key FromPayload(Payload payload)
                    => payload;

                internal struct Payload : ISizedPayload, IEquatable<Payload>
                {
                    public BytePayload Index;

                    public Set.Key Value
                    {
                        get => new Set.Key((System.Byte)Index);
                        set => Index = (CalvoMex.EZAnything.Data.Payloads.BytePayload)value.Index;
                    }

                    public IEnumerable<byte> GetPayloadBytes()
                        => Index.GetPayloadBytes();

                    public void ParsePayloadBytes(byte[] payload, ref int index)
                    {
                        Index.ParsePayloadBytes(payload, ref index);
                    }
                    public void ParsePayloadBytes(byte[] payload, int index) => ParsePayloadBytes(payload, ref index);


                    public static implicit operator Set.Key(Payload payload) => payload.Value;
                    public static implicit operator Payload(Set.Key key) => new Payload { Value = key};

                    public override string ToString() => Index.ToString();

                    public override bool Equals(object obj) => obj is Payload other && Equals(other);
                    public bool Equals(Payload other) => Index.Equals(other.Index);
                    public override int GetHashCode() => -2134847229 + Index.GetHashCode();

                    public static bool operator ==(Payload left, Payload right) => left.Equals(right);
                    public static bool operator !=(Payload left, Payload right) => !(left == right);
                }
            }

            public readonly struct Pair : IEquatable<Pair>
            {
                public Set.Key Key { get; }
                public Definition Definition { get; }

                public Pair(Set.Key key, Definition definition)
                {
                    Key = key;
                    Definition = definition;
                }

                public void Deconstruct(out Set.Key key, out Definition definition)
                {
                    key = Key;
                    definition = Definition;
                }

                public static Pair Create(Set.Key key, Definition definition)
                    => new Pair(key, definition);

                public override string ToString() => $"({Key}) {Definition}";

                public override bool Equals(object obj) => obj is Pair other && Equals(other);
                public bool Equals(Pair other) => Key.Equals(other.Key) && EqualityComparer<Definition>.Default.Equals(Definition, other.Definition);
                public override int GetHashCode()
                {
                    var hashCode = 2103184239;
                    hashCode = hashCode * -1521134295 + Key.GetHashCode();
                    hashCode = hashCode * -1521134295 + EqualityComparer<Definition>.Default.GetHashCode(Definition);
                    return hashCode;
                }

                public static bool operator ==(Pair left, Pair right) => left.Equals(right);
                public static bool operator !=(Pair left, Pair right) => !(left == right);
            }

            internal struct Payload : ISizedPayload, IEquatable<Payload>
            {
                public ArrayPayload<Definition.Payload> Dimensions;

                public Set Value
                {
                    get => new Set(Dimensions.Select(Definition.FromPayload).ToImmutableArray());
                    set => Dimensions = value.Array.Select(Definition.ToPayload).ToArrayPayload();
                }

                public IEnumerable<byte> GetPayloadBytes()
                    => Dimensions.GetPayloadBytes();

                public void ParsePayloadBytes(byte[] payload, ref int index)
                {
                    Dimensions.ParsePayloadBytes(payload, ref index);
                }
                public void ParsePayloadBytes(byte[] payload, int index) => ParsePayloadBytes(payload, ref index);


                public static implicit operator Set(Payload payload) => payload.Value;
                public static implicit operator Payload(Set set) => new Payload { Value = set};

                public override string ToString() => Dimensions.ToString();

                public override bool Equals(object obj) => obj is Payload other && Equals(other);
                public bool Equals(Payload other) => Dimensions.Equals(other.Dimensions);
                public override int GetHashCode() => 2025195088 + Dimensions.GetHashCode();

                public static bool operator ==(Payload left, Payload right) => left.Equals(right);
                public static bool operator !=(Payload left, Payload right) => !(left == right);
            }
        }
    }
}
