using System;

namespace CalvoMex.Enums
{
	/// <summary>
	/// Type code of a value as sent in one signed byte. Primitive codes equal their
	/// <see cref="TypeCode" /> numbers; <see cref="IsArray" /> is a flag ORed onto an element code.
	/// </summary>
	[Flags]
	public enum DataType : sbyte
	{
		Unknown = 0,
		None = Unknown,

		Boolean = TypeCode.Boolean,
		Char = TypeCode.Char,
		SByte = TypeCode.SByte,
		Byte = TypeCode.Byte,
		Int16 = TypeCode.Int16,
		UInt16 = TypeCode.UInt16,
		Int32 = TypeCode.Int32,
		UInt32 = TypeCode.UInt32,
		Int64 = TypeCode.Int64,
		UInt64 = TypeCode.UInt64,
		Single = TypeCode.Single,
		Double = TypeCode.Double,
		Decimal = TypeCode.Decimal,
		DateTime = TypeCode.DateTime,
		String = TypeCode.String,

		UnixTime32 = 20,
		Enum8 = 21,
		UEnum8 = 22,
		Enum16 = 23,
		UEnum16 = 24,
		Enum32 = 25,
		UEnum32 = 26,
		Enum64 = 27,
		UEnum64 = 28,
		CharASCII = 29,
		StringASCII_NullTerm = 30,

		IsArray = 0x40,
	}
}
