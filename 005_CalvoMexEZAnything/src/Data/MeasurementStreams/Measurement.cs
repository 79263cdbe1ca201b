/*
 * Measurement is a view of one entry in a Stream's measurement set, picked by a byte-indexed
 * Set.Key. Device, Clock and Dimensions are read through the stream on each access. Values filters
 * the stream's value feed down to entries tagged with this key. Definition holds a dimension set
 * and converts to and from a byte Payload. Set is an immutable, index-addressed list of
 * definitions whose keys are positions 0 through Count-1. ID pairs a key with a stream identifier,
 * and Value pairs a timestamp with a sample map.
 */
using CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public sealed partial class Measurement : IMeasurementDescription, IMeasurementDefinition, IEquatable<Measurement>
    {
        /// <summary>
        /// Shared backing stream; every derived property goes through it, so results follow the
        /// stream's current measurement set rather than a snapshot.
        /// </summary>
        private readonly Stream stream;

        public Measurement.Set.Key Key { get; }

        public EZSimpleDevice Device => stream.Device;

        public Clock Clock => stream.Clock;

        /// <summary>
        /// Looks the definition up on every call, so it throws KeyNotFoundException from the Set
        /// indexer if the key is out of range for the set at that moment.
        /// </summary>
        public Dimension.Set Dimensions => stream.Measurements[Key].Dimensions;

		/// <summary>
		/// Each subscription subscribes to stream.Values, skips values tagged with other
		/// measurement keys, and rewraps the rest as Value without the measurement tag.
		/// </summary>
		public IObservable<Value> Values => from value in stream.Values
											where value.Measurement == Key
											select new Value(value.Timestamp, value.Samples);

		public Dimension this[Dimension.Set.Key dimension] => new Dimension(this, dimension);

		public Measurement(Stream stream, Measurement.Set.Key key)
		{
			this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
			// Key is assigned inside the index expression, and the result is discarded only to
			// force the lookup, so an out-of-range key throws KeyNotFoundException here instead of
			// on first use.
			_ = stream.Measurements[Key = key];
		}

		public Dimension TryGet(Dimension.Set.Key dimension) => Dimension.TryCreate(this, dimension);

		public static Measurement TryCreate(Stream stream, Measurement.Set.Key key)
		{
			// Checks Has first so a missing key yields null instead of the indexer's exception.
			return stream.Measurements.Has(key) ? new Measurement(stream, key) : null;
		}

		public static IEnumerable<Measurement> CreateAll(Stream stream)
		{
			// Lazy query: each enumeration builds fresh Measurement instances for keys 0..Count-1,
			// and these compare equal to earlier ones because equality is by stream and key.
			return from measurement in stream.Measurements.Keys
				   select new Measurement(stream, measurement);
		}

		public override string ToString() => $"{Device.Name} - {Dimensions}";

		public override bool Equals(object obj) => Equals(obj as Measurement);

		public bool Equals(Measurement other)
		{
			// Two wrappers are equal when they share an equal stream and the same key index,
			// regardless of instance identity.
			return other != null && EqualityComparer<Stream>.Default.Equals(stream, other.stream) && Key.Equals(other.Key);
		}

		public override int GetHashCode()
		{
			int hashCode = 224584784;
			// Multiply-and-add hash combining over stream and key, matching the fields used by
			// Equals.
			hashCode = hashCode * -1521134295 + EqualityComparer<Stream>.Default.GetHashCode(stream);
			hashCode = hashCode * -1521134295 + Key.GetHashCode();
			return hashCode;
		}

		public static bool operator ==(Measurement left, Measurement right)
		{
			return EqualityComparer<Measurement>.Default.Equals(left, right);
		}

		public static bool operator !=(Measurement left, Measurement right)
		{
			return !(left == right);
		}

		public sealed class Definition : MeasurementDefinition.Base, IEquatable<Definition>
		{
			public Definition(Dimension.Set dimensions) : base(dimensions) { }

			/// <summary>
			/// Copies the measurement's dimension set, so it throws if the measurement's key is no
			/// longer in its stream's set.
			/// </summary>
			public Definition(Measurement measurement) : this(measurement.Dimensions) { }

			public bool Defines(Measurement measurement) => MeasurementDefinition.Equals(this, measurement);

			public override bool Equals(object obj) => Equals(obj as Definition);

			/// <summary>
			/// Equality is only by dimension set, so measurements from different streams with the
			/// same dimensions produce equal definitions.
			/// </summary>
			public bool Equals(Definition other) => other != null && Dimensions.Equals(other.Dimensions);

			public override int GetHashCode() => 2025195088 + Dimensions.GetHashCode();

			public static bool operator ==(Definition left, Definition right)
			{
				return EqualityComparer<Definition>.Default.Equals(left, right);
			}

			public static bool operator !=(Definition left, Definition right)
			{
				return !(left == right);
			}

			/// <summary>
			/// Converts the payload's dimension payload back to a Dimension.Set through an explicit
			/// cast, then reuses the public constructor.
			/// </summary>
			internal Definition(Payload payload) : this((Dimension.Set)payload.Dimensions) { }

			internal static Payload ToPayload(Definition definition) => new Payload(definition);

			internal static Definition FromPayload(Payload payload) => new Definition(payload);

			internal struct Payload : ISizedPayload, IEquatable<Payload>
			{
				public Dimension.Set.Payload Dimensions;

				public Payload(Definition definition)
				{
					// A throw expression rejects null before the dimension set is cast to its
					// payload form.
					Dimensions = definition is not null ? (Dimension.Set.Payload)definition.Dimensions : throw new ArgumentNullException(nameof(definition));
				}

				public IEnumerable<byte> GetPayloadBytes() => Dimensions.GetPayloadBytes();

				/// <summary>
				/// The ref index moves past the bytes consumed, so a caller can parse several
				/// payloads one after another from the same buffer.
				/// </summary>
				public void ParsePayloadBytes(byte[] payload, ref int index) => Dimensions.ParsePayloadBytes(payload, ref index);

				/// <summary>
				/// By-value overload: parsing happens the same way, but the advanced index is
				/// discarded.
				/// </summary>
				public void ParsePayloadBytes(byte[] payload, int index) => ParsePayloadBytes(payload, ref index);

				public override string ToString() => Dimensions.ToString();

				public override bool Equals(object obj) => obj is Payload payload && Equals(payload);

				public bool Equals(Payload other) => Dimensions.Equals(other.Dimensions);

				public override int GetHashCode() => 2025195088 + Dimensions.GetHashCode();

				public static bool operator ==(Payload left, Payload right) => left.Equals(right);

				public static bool operator !=(Payload left, Payload right) => !(left == right);
			}
		}

		public readonly struct ID : IEquatable<ID>
		{
			public Measurement.Set.Key Key { get; }
			public Stream.ID Stream { get; }

			public ID(Set.Key key, Stream.ID stream)
			{
				Key = key;
				Stream = stream;
			}

			public void Deconstruct(out Set.Key key, out Stream.ID stream)
			{
				key = Key;
				stream = Stream;
			}

			/// <summary>
			/// Prints the hash code, not the key and stream, so two different IDs can print the
			/// same text.
			/// </summary>
			public override string ToString() => $"{GetHashCode()}";

			public override bool Equals(object obj) => obj is ID iD && Equals(iD);

			public bool Equals(ID other) => Key.Equals(other.Key) && Stream.Equals(other.Stream);

			public override int GetHashCode()
			{
				int hashCode = -527821199;
				hashCode = hashCode * -1521134295 + Key.GetHashCode();
				hashCode = hashCode * -1521134295 + Stream.GetHashCode();
				return hashCode;
			}

			public static bool operator ==(ID left, ID right) => left.Equals(right);

			public static bool operator !=(ID left, ID right) => !(left == right);
		}

		public readonly partial struct Set : IEquatable<Set>, IEnumerable<Set.Pair>
		{
			private readonly ImmutableArray<Definition> array;

			private Set(ImmutableArray<Definition> array)
			{
				this.array = array;
			}

			/// <summary>
			/// Because Index is a byte, only positions 0 through 255 can be addressed; valid keys
			/// run from 0 to Array.Length - 1.
			/// </summary>
			public bool Has(Key key) => key.Index >= 0 && key.Index < Array.Length;

			public Definition TryGet(Key key) => Has(key) ? Array[key.Index] : null;

			/// <summary>
			/// The exception message embeds the whole set's ToString output, for example "Set {(2)
			/// {A} | {B}} does not have key: 5.".
			/// </summary>
			public Definition this[Key key] => TryGet(key) ?? throw new KeyNotFoundException($"Set {{{this}}} does not have key: {key}.");

			public IEnumerable<Definition> Definitions => (IEnumerable<Definition>)Array;

			/// <summary>
			/// Keys are the positions 0..Count-1 cast to byte, in the same order as Definitions.
			/// </summary>
			public IEnumerable<Key> Keys => from index in Enumerable.Range(0, (int)Count)
											select new Key((byte)index);

			/// <summary>
			/// Zip pairs key i with definition i, so the pairs follow array order; Zip stops at the
			/// shorter sequence.
			/// </summary>
			public IEnumerator<Pair> GetEnumerator() => Keys.Zip(Definitions, Pair.Create).GetEnumerator();

			IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

			/// <summary>
			/// For definitions A and B this yields "(2) {A} | {B}"; with none it yields "(0) {}".
			/// </summary>
			public override string ToString() => $"({Count}) {{{string.Join("} | {", Array)}}}";

			public override bool Equals(object obj) => obj is Set set && Equals(set);

			public bool Equals(Set other) => StructuralComparisons.StructuralEqualityComparer.Equals(Array, other.Array);

			public override int GetHashCode() => -304334410 + Array.GetHashCode();

			public static bool operator ==(Set left, Set right) => left.Equals(right);

			public static bool operator !=(Set left, Set right) => !(left == right);

			public readonly struct Key : IEquatable<Key>
			{
				public byte Index { get; }

				public Key(byte index)
				{
					Index = index;
				}

				public override string ToString() => Index.ToString();

				public override bool Equals(object obj) => obj is Key key && Equals(key);

				public bool Equals(Key other) => Index == other.Index;

				public override int GetHashCode() => -2134847229 + Index.GetHashCode();

				public static bool operator ==(Key left, Key right) => left.Equals(right);

				public static bool operator !=(Key left, Key right) => !(left == right);

				internal static Payload ToPayload(Key key) => key;

				internal static Key FromPayload(Payload payload) => payload;

				internal struct Payload : ISizedPayload, IEquatable<Payload>
				{
					/// <summary>
					/// A single-byte payload holding the key index unchanged.
					/// </summary>
					public BytePayload Index;

					public Key Value
					{
						// Reads the stored byte back as a key; setting Value goes through the
						// matching cast in the other direction.
						get => new((byte)Index);
						set => Index = (BytePayload)value.Index;
					}

					public IEnumerable<byte> GetPayloadBytes() => Index.GetPayloadBytes();

					public void ParsePayloadBytes(byte[] payload, ref int index) => Index.ParsePayloadBytes(payload, ref index);

					public void ParsePayloadBytes(byte[] payload, int index) => ParsePayloadBytes(payload, ref index);

					/// <summary>
					/// Together with the reverse conversion on the next line, this lets ToPayload
					/// and FromPayload simply return their argument.
					/// </summary>
					public static implicit operator Key(Payload payload) => payload.Value;

					/// <summary>
					/// Builds the payload through the Value setter so the byte conversion lives in
					/// one place.
					/// </summary>
					public static implicit operator Payload(Key key) => new() { Value = key };

					public override string ToString() => Index.ToString();

					public override bool Equals(object obj) => obj is Payload payload && Equals(payload);

					public bool Equals(Payload other) => Index.Equals(other.Index);

					public override int GetHashCode() => -2134847229 + Index.GetHashCode();

					public static bool operator ==(Payload left, Payload right) => left.Equals(right);

					public static bool operator !=(Payload left, Payload right) => !(left == right);
				}
			}

			public readonly struct Pair : IEquatable<Pair>
			{
				public Key Key { get; }
				public Definition Definition { get; }

				public Pair(Key key, Definition definition)
				{
					this.Key = key;
					this.Definition = definition;
				}

				public void Deconstruct(out Key key, out Definition definition)
				{
					key = this.Key;
					definition = this.Definition;
				}

				public static Pair Create(Key key, Definition definition) => new(key, definition);

				public override string ToString() => $"({Key}) {Definition}";

				public override bool Equals(object obj) => obj is Pair pair && Equals(pair);

				public bool Equals(Pair other)
				{
					return Key.Equals(other.Key) && EqualityComparer<Definition>.Default.Equals(Definition, other.Definition);
				}

				public override int GetHashCode()
				{
					int hashCode = 2103184239;
					hashCode = hashCode * -1521134295 + Key.GetHashCode();
					// A null Definition hashes as 0 through the default comparer, so pairs with
					// null definitions can still be hashed.
					hashCode = hashCode * -1521134295 + EqualityComparer<Definition>.Default.GetHashCode(Definition);
					return hashCode;
				}

				public static bool operator ==(Pair left, Pair right) => left.Equals(right);

				public static bool operator !=(Pair left, Pair right) => !(left == right);
			}
		}

		public readonly struct Value : IEquatable<Value>
		{
			public Timestamp Timestamp { get; }
			public Sample.Map Samples { get; }

			public Value(Timestamp timestamp, Sample.Map samples)
			{
				this.Timestamp = timestamp;
				Samples = samples;
			}

			public void Deconstruct(out Timestamp timestamp, out Sample.Map samples)
			{
				timestamp = this.Timestamp;
				samples = Samples;
			}

			/// <summary>
			/// Arguments left null keep the current fields; for example v.With(timestamp: t) keeps
			/// v's samples and replaces only the timestamp.
			/// </summary>
			public Value With(Timestamp? timestamp = null, Sample.Map? samples = null)
			{
				return new(
					timestamp ?? this.Timestamp,
					samples ?? Samples);
			}

			/// <summary>
			/// Casts Samples to a sequence of pairs and joins them with ", " after the timestamp.
			/// </summary>
			public override string ToString() => $"{Timestamp} : {string.Join(", ", (IEnumerable<Sample.Map.Pair>)Samples)}";

			public override bool Equals(object obj) => obj is Value value && Equals(value);

			/// <summary>
			/// Equal when both the timestamp and the sample map compare equal.
			/// </summary>
			public bool Equals(Value other) => Timestamp.Equals(other.Timestamp) && Samples.Equals(other.Samples);

			public override int GetHashCode()
			{
				int hashCode = -1663557737;
				hashCode = hashCode * -1521134295 + Timestamp.GetHashCode();
				hashCode = hashCode * -1521134295 + Samples.GetHashCode();
				return hashCode;
			}

			public static bool operator ==(Value left, Value right) => left.Equals(right);

			public static bool operator !=(Value left, Value right) => !(left == right);
		}
	}
}
