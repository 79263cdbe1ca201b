/*
 * Converts between the library's DataType values, CLR TypeCodes and System.Type objects. Primitive
 * types share their numbers with TypeCode, so those conversions are plain casts checked with
 * Enum.IsDefined. CLR enums map by the width of their underlying integer, three library types map
 * by identity, and arrays map by setting the IsArray flag on their element's DataType. The Try
 * methods wrap the throwing conversions, and GetAllTypes lists every type that ToType can build.
 */
using CalvoMex.DataTypes.Char;
using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.Enum;
using CalvoMex.DataTypes.String;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.Enums
{
	public static class DataTypeEnum
	{
		/// <summary>
		/// Casts by number and accepts only values that DataType names; Enum.IsDefined rejects
		/// unnamed numbers and flag combinations, so those throw ArgumentException.
		/// </summary>
		public static DataType ToDataType(this TypeCode typeCode)
		{
			if (!Enum.IsDefined(typeof(DataType), (DataType)typeCode))
				throw new ArgumentException($"No {nameof(DataType)} exists for this {nameof(TypeCode)}.", nameof(typeCode));

			return (DataType)typeCode;
		}

		public static DataType ToDataType(this Type type)
		{
			// Enums are handled first because Type.GetTypeCode reports an enum as its underlying
			// integer's code. For example, an enum on byte yields UEnum8 and a plain int enum
			// yields Enum32.
			if (type.IsEnum)
			{
				var underlyingType = Enum.GetUnderlyingType(type);

				if (underlyingType == typeof(sbyte))
					return DataType.Enum8;
				else if (underlyingType == typeof(byte))
					return DataType.UEnum8;
				else if (underlyingType == typeof(short))
					return DataType.Enum16;
				else if (underlyingType == typeof(ushort))
					return DataType.UEnum16;
				else if (underlyingType == typeof(int))
					return DataType.Enum32;
				else if (underlyingType == typeof(uint))
					return DataType.UEnum32;
				else if (underlyingType == typeof(long))
					return DataType.Enum64;
				else if (underlyingType == typeof(ulong))
					return DataType.UEnum64;
			}

			var typeCode = Type.GetTypeCode(type);
			switch (typeCode)
			{
				case TypeCode.DBNull:
				case TypeCode.Object:
					{
						// Recurses on the element type and ORs in the IsArray flag, so int[]
						// becomes the Int32 DataType with IsArray set.
						if (type.IsArray)
							return type.GetElementType().ToDataType() | DataType.IsArray;

						else if (type == typeof(UnixTime32))
							return DataType.UnixTime32;

						else if (type == typeof(CharASCII))
							return DataType.CharASCII;

						else if (type == typeof(NullTerminatedStringASCII))
							return DataType.StringASCII_NullTerm;

						else
							throw new NotImplementedException($"{type} not implemented yet.");
					}
				default:
					{
						// Remaining codes such as Int32 or String convert by number, and throw
						// ArgumentException when DataType has no member with that number.
						return typeCode.ToDataType();
					}
			}
		}

		public static TypeCode ToTypeCode(this DataType dataType)
		{
			if (!dataType.TryToTypeCode(out var typeCode))
				throw new ArgumentException($"No {nameof(TypeCode)} exists for this {nameof(DataType)}.", nameof(dataType));

			return typeCode;
		}

		public static Type ToType(this DataType dataType)
		{
			if (dataType == DataType.Unknown)
			{
				return null;
			}

			// TryToTypeCode succeeds for every named DataType, so this switch returns only the
			// primitive CLR types; other named values leave it through break and are handled
			// below.
			if (dataType.TryToTypeCode(out var typeCode))
			{
				switch (typeCode)
				{
					case TypeCode.Boolean:
						return typeof(bool);
					case TypeCode.Char:
						return typeof(char);
					case TypeCode.SByte:
						return typeof(sbyte);
					case TypeCode.Byte:
						return typeof(byte);
					case TypeCode.Int16:
						return typeof(short);
					case TypeCode.UInt16:
						return typeof(ushort);
					case TypeCode.Int32:
						return typeof(int);
					case TypeCode.UInt32:
						return typeof(uint);
					case TypeCode.Int64:
						return typeof(long);
					case TypeCode.UInt64:
						return typeof(ulong);
					case TypeCode.Single:
						return typeof(float);
					case TypeCode.Double:
						return typeof(double);
					case TypeCode.Decimal:
						return typeof(decimal);
					case TypeCode.String:
						return typeof(string);
					case TypeCode.DateTime:
						return typeof(DateTime);

					case TypeCode.Empty:
					case TypeCode.DBNull:
					default:
						break;
				}
			}

			// Recurses on the element DataType and calls MakeArrayType(), so the result is a
			// single-dimension zero-based array such as int[].
			if (dataType.IsArray())
				return dataType.GetArrayElementDataType().ToType().MakeArrayType();

			else
			{
				switch (dataType)
				{
					case DataType.UnixTime32:
						return typeof(UnixTime32);
					case DataType.Enum8:
						return typeof(Enum8);
					case DataType.UEnum8:
						return typeof(UEnum8);
					case DataType.Enum16:
						return typeof(Enum16);
					case DataType.UEnum16:
						return typeof(UEnum16);
					case DataType.Enum32:
						return typeof(Enum32);
					case DataType.UEnum32:
						return typeof(UEnum32);
					case DataType.Enum64:
						return typeof(Enum64);
					case DataType.UEnum64:
						return typeof(UEnum64);
					case DataType.CharASCII:
						return typeof(CharASCII);
					case DataType.StringASCII_NullTerm:
						return typeof(NullTerminatedStringASCII);

					default:
						break;
				}
			}

			throw new NotImplementedException($"{dataType} not implemented yet.");
		}

		public static bool TryToDataType(this TypeCode typeCode, out DataType dataType)
		{
			dataType = (DataType)typeCode;
			return Enum.IsDefined(typeof(DataType), dataType);
		}

		public static bool TryToDataType(this Type type, out DataType dataType)
		{
			dataType = DataType.Unknown;
			// NotImplementedException is rethrown so unsupported types still surface; any other
			// failure, such as an undefined TypeCode, returns false with dataType left as Unknown.
			try
			{
				dataType = type.ToDataType();
				return true;
			}
			catch (NotImplementedException ex)
			{
				throw ex;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true for any named member, whether or not its number is a real TypeCode, so
		/// callers still switch on the resulting code.
		/// </summary>
		public static bool TryToTypeCode(this DataType dataType, out TypeCode typeCode)
		{
			typeCode = (TypeCode)dataType;
			return Enum.IsDefined(typeof(DataType), (DataType)typeCode);
		}

		public static sbyte ToUnderlyingSByte(this DataType dataType)
		{
			if (!(Enum.GetUnderlyingType(typeof(DataType)) == typeof(sbyte)))
				throw new ArgumentOutOfRangeException(nameof(dataType),
					$"Underlying type of {nameof(DataType)} is not {typeof(sbyte)}! Callers of this method need to be updated to reflect this!");

			return (sbyte)dataType;
		}

		public static bool IsArray(this DataType dataType) => dataType.HasFlag(DataType.IsArray);
		public static DataType GetArrayElementDataType(this DataType dataType)
		{
			if (!dataType.IsArray())
				throw new ArgumentException("DataType does not represent an Array!");

			return dataType & ~DataType.IsArray;
		}

		public static IEnumerable<Type> GetAllTypes()
		{
			// Distinct drops aliases that share a number; array combinations and the zero value
			// are skipped, and the sbyte cast matches the width checked in ToUnderlyingSByte.
			var nonNoneDataTypes = Enum.GetValues(typeof(DataType))
				.Cast<DataType>()
				.Distinct()
				.Where((DataType dt) => !dt.IsArray() && (sbyte)dt != 0)
				.ToArray();

			var allTypes = new List<Type>();
			foreach (var dataType in nonNoneDataTypes)
			{
				var type = dataType.ToType();
				allTypes.Add(type);
				allTypes.Add(type.MakeArrayType());

				// MakeArrayType(1) is the rank-1 multidimensional type T[*], which differs from
				// the vector T[] added above, so each DataType contributes 34 types.
				for (int rank = 1; rank <= 32; ++rank)
				{
					allTypes.Add(type.MakeArrayType(rank));
				}
			}

			return allTypes;
		}
	}
}
