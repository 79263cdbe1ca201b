/*
 * Wraps a single float as an immutable measurement value with value equality, and groups samples
 * into a Map whose positions serve as dimension keys. Map looks keys up by their Index, returns
 * null from TryGet or throws from the indexer when the index is out of range, and enumerates
 * key/sample pairs in array order. The nested Payload carries a Sample as a FloatPayload for byte
 * serialization. Conversion between Sample and Payload goes through Payload's implicit operators,
 * which ToPayload and FromPayload invoke with casts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
	public readonly partial struct Sample : IEquatable<Sample>
	{
		#region Internals
		/// <summary>
		/// Internal so that Samples are created inside the assembly, for example by Payload.Value
		/// when deserializing.
		/// </summary>
		internal Sample ( float @float )
		{
			Float = @float;
		}
		/// <summary>
		/// The cast runs Payload's implicit operator, which stores the float through the Value
		/// setter.
		/// </summary>
		internal static Payload ToPayload ( Sample sample )
		{
			return (Payload) sample;
		}
		internal static Sample FromPayload ( Payload payload )
		{
			return (Sample) payload;
		}
		internal float Float { get; }
		#endregion


		#region Properties
		#endregion


		#region Methods
		public float ToSingle ()
		{
			return Float;
		}
		/// <summary>
		/// Widens the stored float to double, so the result carries float precision only.
		/// </summary>
		public double ToDouble ()
		{
			return Float;
		}
		public override string ToString ()
		{
			return Float.ToString();
		}
		public override bool Equals ( object obj )
		{
			return obj is Sample sample && Equals( sample );
		}
		/// <summary>
		/// Uses float ==, so 0 and -0 compare equal and a NaN sample is not equal to itself.
		/// </summary>
		public bool Equals ( Sample other )
			=> Float == other.Float;

		public override int GetHashCode ()
		{
			return -1516764947 + Float.GetHashCode();
		}
		#endregion


		#region Overloaded operators
		public static bool operator == ( Sample left, Sample right )
			=> left.Equals( right );

		public static bool operator != ( Sample left, Sample right )
			=> !( left == right );
		#endregion
	}

	readonly partial struct Sample
	{
		public readonly partial struct Map : IEquatable<Map>, IEnumerable<Map.Pair>
		{
			#region Internals
			/// <summary>
			/// Position i holds the sample for the key whose Index is i, so keys need no separate
			/// storage.
			/// </summary>
			readonly ImmutableArray<Sample> array;
			/// <summary>
			/// Private, so Maps are built only from code inside this struct.
			/// </summary>
			Map ( ImmutableArray<Sample> array )
			{
				this.array = array;
			}
			#endregion


			#region Properties
			public byte Count => (byte) array.Length;
			#endregion


			#region Methods
			/// <summary>
			/// The pattern only binds Index to a local, and the bounds check does the work: with
			/// three samples, indexes 0 to 2 pass and 3 fails.
			/// </summary>
			public bool Has ( Dimension.Set.Key key )
				=> key.Index is var index && index >= 0 && index < array.Length;

			public Sample? TryGet ( Dimension.Set.Key key )
				=> !Has( key )
					? (Sample?) null
					: array[ index: key.Index ];

			/// <summary>
			/// Throws KeyNotFoundException where TryGet would return null, and the message embeds
			/// this map's ToString text.
			/// </summary>
			public Sample this [ Dimension.Set.Key key ]
			{
				get => TryGet( key ) is { } result
					? result
					: throw new KeyNotFoundException( $"Map {{{this}}} does not have key: {key}." );
			}

			/// <summary>
			/// Checks only that the counts match, not the identity of the dimensions.
			/// </summary>
			public bool IsCompatibleWith ( Dimension.Set dimensions )
				=> Count == dimensions.Count;

			public IEnumerable<Sample> Values => array;
			/// <summary>
			/// Produces keys 0 to Count-1, matching the array positions that Has accepts.
			/// </summary>
			public IEnumerable<Dimension.Set.Key> Keys => Enumerable.Range( 0, Count ).Select( index => new Dimension.Set.Key( (byte) index ) );
			/// <summary>
			/// Zip pairs each generated key with the sample at the same position.
			/// </summary>
			public IEnumerator<Pair> GetEnumerator ()
				=> Keys
					.Zip( Values, Pair.Create )
					.GetEnumerator();

			IEnumerator IEnumerable.GetEnumerator ()
				=> GetEnumerator();

			/// <summary>
			/// For samples 1.5 and 2 this yields "(2) {1.5} | {2}".
			/// </summary>
			public override string ToString ()
				=> $"({Count}) {{{string.Join( "} | {", Values )}}}";

			public override bool Equals ( object obj )
				=> obj is Map map && Equals( map );

			/// <summary>
			/// ImmutableArray equality compares the underlying array instance, so two maps with
			/// equal contents in separate arrays are not equal.
			/// </summary>
			public bool Equals ( Map other ) =>
				array.Equals( other.array );
			
			public override int GetHashCode ()
			{
				return -304334410 + array.GetHashCode();
			}
			#endregion


			#region Overloaded operators
			public static bool operator == ( Map left, Map right )
				=> left.Equals( right );
			
			public static bool operator != ( Map left, Map right )
				=> !( left == right );
			#endregion
			#region Nested types
			public readonly struct Pair : IEquatable<Pair>
			{
				public Dimension.Set.Key Dimension { get; }
				public Sample            Sample    { get; }
				public Pair(
					Dimension.Set.Key dimension,
					Sample            sample
				)
				{
					Dimension = dimension;
					Sample    = sample;
				}
				public void Deconstruct (
					out Dimension.Set.Key dimension,
					out Sample            sample
				)
				{
					dimension = Dimension;
					sample    = Sample;
				}

				public static Pair Create (
					Dimension.Set.Key dimension,
					Sample            sample
				)
					=> new Pair( dimension, sample );
				
				public override string ToString ()
					=> $"({Dimension}) {Sample}";

				public override bool Equals ( object obj )
					=> obj is Pair pair && Equals( pair );

				public bool Equals ( Pair other )
					=> Dimension.Equals( other.Dimension )
					&& Sample.Equals( other.Sample );
					
				public override int GetHashCode ()
				{
					var hashCode = 1346789314;
					hashCode = hashCode * -1521134295 + Dimension.GetHashCode();
					hashCode = hashCode * -1521134295 + Sample.GetHashCode();
					return hashCode;
				}
				#region Overloaded operators
				public static bool operator == ( Pair left, Pair right )
					=> left.Equals( right );

				public static bool operator != ( Pair left, Pair right )
					=> !( left == right );
				#endregion
			}
			#endregion
		}
	}

	readonly partial struct Sample
	{
		#region Nested types
		internal partial struct Payload : ISizedPayload, IEquatable<Payload>
		{
			public FloatPayload Float;
			/// <summary>
			/// Works through conversions between FloatPayload and float, so Payload never stores a
			/// Sample itself.
			/// </summary>
			public Sample Value
			{
				get => new Sample( Float );
				set => Float = value.Float;
			}
		}
		#endregion
	}
	
	readonly partial struct Sample
	{
		partial struct Payload
		{
			#region IPayload interface
			public IEnumerable<byte> GetPayloadBytes ()
				=> Float.GetPayloadBytes();

			/// <summary>
			/// The index is passed by reference, so the caller sees the position that
			/// FloatPayload's parser leaves behind.
			/// </summary>
			public void ParsePayloadBytes ( byte[] payload, ref int index )
				=> Float.ParsePayloadBytes( payload, ref index );
			/// <summary>
			/// Parses from a copy of the index, so the caller's variable stays unchanged.
			/// </summary>
			public void ParsePayloadBytes ( byte[] payload, int index )
				=> ParsePayloadBytes( payload, ref index );
			#endregion


			#region Implicit conversions
			public static implicit operator Sample ( Payload payload )
				=> payload.Value;
			public static implicit operator Payload ( Sample sample ) => new Payload { Value = sample };
			#endregion


			#region Methods
			public override string ToString ()
				=> Float.ToString();

			public override bool Equals ( object obj )
			{
				return obj is Payload payload && Equals( payload );
			}

			public bool Equals ( Payload other )
			{
				// Value is derived from Float, so the second check repeats the first using
				// Sample's float == rule.
				return Float.Equals( other.Float )
					&& Value.Equals( other.Value );
			}

			/// <summary>
			/// The constant product is wrapped in unchecked because it overflows int at compile
			/// time.
			/// </summary>
			public override int GetHashCode ()
				=> ( unchecked( 1994390103 * -1521134295 ) + Float.GetHashCode() )
					 * -1521134295 + Value.GetHashCode();
			#endregion


			#region Overloaded operators
			public static bool operator == ( Payload left, Payload right )
				=> left.Equals( right );

			public static bool operator != ( Payload left, Payload right )
				=> !( left == right );
			#endregion
		}
	}
}
