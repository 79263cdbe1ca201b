using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CalvoMex.DataTypes.DateTime
{
	/// <summary>
	/// Wraps a signed 32-bit count of seconds since the Unix epoch; the default value is the epoch
	/// itself.
	/// </summary>
	[TypeConverter(typeof(UnixTime32Converter))]
	public struct UnixTime32 : IConvertible, IXmlSerializable
	{
		/// <summary>
		/// Signed, so times before 1970 are negative and the range ends in January 2038.
		/// </summary>
		private Int32 _seconds;

		/// <summary>
		/// Length of the binary sequence used to represent <see cref="UnixTime32" />.
		/// </summary>
		/// <remarks>
		/// Total number of octets the binary-encoding of this structure requires.
		/// </remarks>
		public const int SIZE_OF = 4;


		/// <summary>
		/// Constructs a UnixTime32 based on number of seconds since 00:00:00 Coordinated Universal
		/// Time (UTC), Thursday, 1 January 1970.
		/// </summary>
		/// <param name="secondsSinceEpoch">
		/// Number of seconds since 00:00:00 Coordinated Universal
		/// Time (UTC), Thursday, 1 January 1970.
		/// </param>
		/// <remarks>
		/// The 'epoch' is a fancy way of saying 00:00:00 Coordinated Universal Time (UTC),
		/// Thursday, 1 January 1970. Also known as 'Unix Time at Zero' by the humans.
		/// </remarks>
		public UnixTime32(int secondsSinceEpoch)
		{
			_seconds = secondsSinceEpoch;
		}


		/// <summary>
		/// Serializes instance of this structure into an Array of bytes.
		/// </summary>
		/// <param name="value">Instance of this structure that is to be serialized.</param>
		/// <returns>An array of bytes.
		/// Array will be of length greater than or equal to <see cref="SIZE_OF" />.</returns>
		public static byte[] GetBytes(UnixTime32 value)
		{
			// BitConverter rightfully uses the target machine's endian-ness, in
			// this case what we are going to be plugging the value into, so we
			// cannot technically guarantee the endian-ness of this serialization.

			return BitConverter.GetBytes(value._seconds);
		}

		/// <summary>
		/// Parses a Coordinated Universal Time 32-bit Unix (CUTU32) from an array of bytes.
		/// </summary>
		/// <param name="bytes">Source buffer containing a UnixTime32 to read from.</param>
		/// <param name="startIndex">Index of the first byte of the UnixTime32 in the source buffer.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <paramref name="startIndex" /> does not exist in the source buffer.
		/// </exception>
		/// <returns>
		/// Structure parsed from the source buffer.
		/// </returns>
		public static UnixTime32 Parse(byte[] bytes, int startIndex)
		{
			// Only the start is checked; fewer than SIZE_OF bytes after startIndex makes
			// BitConverter.ToInt32 throw ArgumentException.
			if (startIndex >= bytes.Length)
				throw new ArgumentOutOfRangeException("startIndex is outside bounds of bytes.");

			// Byte order follows the machine, matching GetBytes.
			return new UnixTime32(BitConverter.ToInt32(bytes, startIndex));
		}

		/// <summary>
		/// Converts a <see cref="System.DateTimeOffset" /> to a UnixTime32 representing seconds since Epoch.
		/// Precision of equality is limited to the seconds place.
		/// </summary>
		/// <param name="offset">Offset to convert to UnixTime32.</param>
		/// <returns>Returns a UnixTime32 representing seconds since Epoch.</returns>
		private static int OffsetToSecondsSinceEpoch(DateTimeOffset offset)
		{
			// The cast truncates: values outside the Int32 range wrap silently rather than
			// throwing.
			return (int) offset.ToUnixTimeSeconds();
		}

		/// <summary>
		/// Returns the local date and time represented by this instance.
		/// </summary>
		/// <returns>The local date and time as a string.</returns>
		public override string ToString()
		{
			// Shown in the machine's local time zone and current culture, so the text differs
			// between machines for the same value.
			var dateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(_seconds);
			var localTime = dateTimeOffset.LocalDateTime;
			return localTime.ToString();
		}


		public static implicit operator DateTimeOffset(UnixTime32 unixTime)
		{
			return DateTimeOffset.FromUnixTimeSeconds(unixTime._seconds);
		}

		public static implicit operator int(UnixTime32 unixTime)
		{
			return unixTime._seconds;
		}

		public static implicit operator UnixTime32(int integer)
		{
			return new UnixTime32(integer);
		}

		public static explicit operator UnixTime32(DateTimeOffset offset)
		{
			return new UnixTime32(OffsetToSecondsSinceEpoch(offset));
		}


		// ReSharper disable UnusedParameter.Local

		#region IConvertible members

		/// <summary>
		/// Returns the TypeCode for this instance.
		/// </summary>
		/// <returns>The TypeCode for value type UnixTime32.</returns>
		TypeCode IConvertible.GetTypeCode() => TypeCode.Object;

		decimal IConvertible.ToDecimal(IFormatProvider provider) => _seconds;

		double IConvertible.ToDouble(IFormatProvider provider) => _seconds;

		int IConvertible.ToInt32(IFormatProvider provider) => _seconds;

		long IConvertible.ToInt64(IFormatProvider provider) => _seconds;

		float IConvertible.ToSingle(IFormatProvider provider) => _seconds;

		/// <summary>
		/// Returns a UTC DateTime, unlike ToString, which uses local time.
		/// </summary>
		System.DateTime IConvertible.ToDateTime(IFormatProvider provider) =>
			DateTimeOffset.FromUnixTimeSeconds(_seconds).UtcDateTime;

		string IConvertible.ToString(IFormatProvider provider) =>
			DateTimeOffset.FromUnixTimeSeconds(_seconds).ToString(provider);

		byte IConvertible.ToByte(IFormatProvider provider)
		{
			// Round-trip casts detect loss; for example 300 becomes 44 as a byte, which differs,
			// so the conversion throws.
			if ((byte) _seconds != _seconds)
				throw new OverflowException($"Can't fit {_seconds} into {typeof(byte)}.");

			return (byte) _seconds;
		}

		sbyte IConvertible.ToSByte(IFormatProvider provider)
		{
			if ((sbyte) _seconds != _seconds)
				throw new OverflowException($"Can't fit {_seconds} into {typeof(sbyte)}.");

			return (sbyte) _seconds;
		}

		short IConvertible.ToInt16(IFormatProvider provider)
		{
			if ((short) _seconds != _seconds)
				throw new OverflowException($"Can't fit {_seconds} into {typeof(short)}");

			return (short) _seconds;
		}

		ushort IConvertible.ToUInt16(IFormatProvider provider)
		{
			if ((ushort) _seconds != _seconds)
				throw new OverflowException($"Can't fit {_seconds} into {typeof(ushort)}");

			return (ushort) _seconds;
		}

		uint IConvertible.ToUInt32(IFormatProvider provider)
		{
			// Compares as long so negative values fail the check; -1 becomes 4294967295, which
			// does not equal -1.
			if ((long) (uint) _seconds != _seconds)
				throw new OverflowException($"Can't fit {_seconds} into {typeof(uint)}");

			return (uint) _seconds;
		}

		ulong IConvertible.ToUInt64(IFormatProvider provider)
		{
			if (_seconds < 0)
				throw new OverflowException($"Can't fit {_seconds} into {typeof(ulong)}");

			return (ulong) _seconds;
		}

		bool IConvertible.ToBoolean(IFormatProvider provider) =>
			throw new InvalidCastException($"Can't cast {typeof(UnixTime32)} to {typeof(bool)}");

		char IConvertible.ToChar(IFormatProvider provider) =>
			throw new InvalidCastException($"Can't cast {typeof(UnixTime32)} to {typeof(char)}");

		/// <summary>
		/// Converts this instance of UnixTime32 into an instance of the given type.
		/// </summary>
		/// <param name="conversionType">The type to convert UnixTime32 to.</param>
		/// <param name="provider">Provides culture-specific formatting information.</param>
		/// <returns>An instance of the given type.</returns>
		object IConvertible.ToType(Type conversionType, IFormatProvider provider)
		{
			if (conversionType == typeof(UnixTime32))
				return this;

			var conversionTypeCode = Type.GetTypeCode(conversionType);

			switch (conversionTypeCode)
			{
				default:
					// Built-in targets go through Convert.ChangeType, which calls the IConvertible
					// methods here and keeps their overflow checks.
					return Convert.ChangeType(this, conversionTypeCode);
				case TypeCode.Object:
					if (conversionType == typeof(DateTimeOffset))
					{
						return DateTimeOffset.FromUnixTimeSeconds(_seconds);
					}
					break;
			}

			throw new InvalidCastException($"Can't cast {typeof(UnixTime32)} to {conversionType}");
		}

		#endregion

		// ReSharper restore UnusedParameter.Local


		#region IXmlSerializable members

		XmlSchema IXmlSerializable.GetSchema() { return null; }

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			// Written as an xs:dateTime value in UTC offset, which ReadXml reads back.
			writer.WriteValue((DateTimeOffset) this);
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			// Sub-second parts of the XML value are dropped, and dates outside the Int32 range
			// wrap.
			_seconds = OffsetToSecondsSinceEpoch(reader.ReadElementContentAsDateTime());
		}

		#endregion
	}
}
