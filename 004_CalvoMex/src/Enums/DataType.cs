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

		// Names the EZ device setting tables (part 005) use for the same codes.
		Bool = Boolean,
		BOOL = Boolean,
		SignedByte = SByte,
		UInt8 = Byte,
		ByteUnsigned = Byte,
		Short = Int16,
		UShort = UInt16,
		Int = Int32,
		UInt = UInt32,
		UINT32 = UInt32,
		FourByteUnsigned = UInt32,
		Long = Int64,
		ULong = UInt64,
		Float = Single,
		FLOAT = Single,
		FourByteFloat = Single,
		Time32 = UnixTime32,
		FourByteDateTime = UnixTime32,
		UnionSignedByte = Enum8,
		UnionByte = UEnum8,
		Enum = UEnum8,
		UnsignedByte = UEnum8,
		Enumeration = UEnum8,
		ByteEnum = UEnum8,
		UnionShort = Enum16,
		UnionUShort = UEnum16,
		UnionInt = Enum32,
		UnionUInt = UEnum32,
		Enumeration32 = UEnum32,
		UnionLong = Enum64,
		UnionULong = UEnum64,
		AsciiChar = CharASCII,
		NullTerminatedStringAscii = StringASCII_NullTerm,
		STRING_UTF8 = StringASCII_NullTerm,
		SixByteString = UEnum8 | IsArray,
		OpticalLatchTimeArray2D = UEnum8 | IsArray,
		FloatArray2D = Single | IsArray,
	}
}
