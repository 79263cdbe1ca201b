/*
 * Wraps a string as a sized payload that is serialized and parsed through
 * NullTerminatedStringASCII, with implicit conversions to and from string. A null backing field
 * reads as empty, so default instances, equality and hashing treat null and empty alike. Parsing
 * advances a caller-held index past the consumed bytes.
 */
namespace CalvoMex.EZAnything.Data.Payloads
{
	using CalvoMex.DataTypes.String;
	using CalvoMex.EZAnything.Data.Payloads.Interfaces;
	using System;
	using System.Collections.Generic;

	public struct StringPayload : ISizedPayload, IEquatable<StringPayload>
	{
		#region Fields

		private string _value;

		#endregion Fields

		#region Properties

		public string Value
		{
			get => _value ?? string.Empty;
			set => _value = value;
		}

		#endregion Properties

		#region Methods

		public IEnumerable<byte> GetPayloadBytes() => ((NullTerminatedStringASCII)Value).GetBytes();

		public void ParsePayloadBytes(byte[] payload, ref int index)
		{
			// Rejects an index at or past the end, e.g. length 4 and index 4.
			if (payload.Length - index <= 0)
			{
				throw new ParsePayloadException("Requires at least one byte to payse StringPayload.");
			}
			var p = NullTerminatedStringASCII.ParseBytes(payload, index, out var result);
			// A non-positive count means no terminator was found; Value and index stay unchanged.
			if (p <= 0)
			{
				throw new ParsePayloadException("Requires null-terminator to parse StringPayload.");
			}
			Value = result.ToString();
			index += p;
		}

		/// <summary>
		/// Works on a copy of index, so the caller never learns how many bytes were consumed.
		/// </summary>
		public void ParsePayloadBytes(byte[] payload, int index)
		{
			ParsePayloadBytes(payload, ref index);
		}

		#endregion Methods

		#region Operators

		public static implicit operator string(StringPayload payload) => payload.Value;

		public static implicit operator StringPayload(string value) => new StringPayload { Value = value };

		#endregion Operators

		public override string ToString() => Value.ToString();

		#region IEquatable<StringPayload>

		public override bool Equals(object obj)
		{
			if (obj is StringPayload other)
			{
				return Equals(other);
			}
			return false;
		}

		/// <summary>
		/// Compares through Value, so null and empty payloads are equal, consistent with
		/// GetHashCode.
		/// </summary>
		public bool Equals(StringPayload other) => Value == other.Value;

		public override int GetHashCode()
		{
			return -1937169414 + EqualityComparer<string>.Default.GetHashCode(Value);
		}

		public static bool operator ==(StringPayload left, StringPayload right) => left.Equals(right);

		public static bool operator !=(StringPayload left, StringPayload right) => !(left == right);

		#endregion IEquatable<StringPayload>
	}
}
