namespace CalvoMex.DataTypes.Enum
{
	/// <summary>
	/// Enumerations of each integer width whose named members are not known to the reader: a
	/// value of a device enumeration keeps its width and number. <see cref="Enums.DataType" />
	/// maps every CLR enum to one of these by its underlying type.
	/// </summary>
	public enum Enum8 : sbyte { }

	public enum UEnum8 : byte { Zero, One, Two, Three, Four }

	public enum Enum16 : short { }

	public enum UEnum16 : ushort { }

	public enum Enum32 : int { }

	public enum UEnum32 : uint { }

	public enum Enum64 : long { }

	public enum UEnum64 : ulong { }
}
