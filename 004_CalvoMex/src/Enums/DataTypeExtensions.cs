using CalvoMex.Data;
using CalvoMex.MVVM;
using System;
using System.Linq;

namespace CalvoMex.Enums
{
    /// <summary>
    /// DataType members share their numbers with TypeCode, so conversions are casts that are then
    /// checked with Enum.IsDefined.
    /// </summary>
    public static class DataTypeExtensions
    {
        /// <summary>
        /// ex. DataType dt = TypeCode.Int32.ToDataType();
        /// Throws an argument exception if no DataType exists for the typeCode parameter.
        /// </summary>
        /// <param name="typeCode"></param>
        /// <returns>The DataType that corresponds to the TypeCode.</returns>
        public static DataType ToDataType(this TypeCode typeCode) {
            // The cast itself never fails. IsDefined is what rejects a TypeCode that has no
            // DataType member.
            if (!Enum.IsDefined(typeof(DataType), (DataType)typeCode)) throw new ArgumentException("No DataType exists for this TypeCode.", "typeCode");
            return (DataType)typeCode;
        }
        /// <summary>
        /// Returns the DataType correlary the specified type. 
        /// If none exists a not implemented exception is thrown.
        /// </summary>
        /// <param name="type">Any type that the machine supports</param>
        /// <returns>Corresponding DataType.</returns>
        public static DataType ToDataType(this Type type) {
            // Only these fourteen types map. DateTime, DBNull, object and all arrays fall through
            // to NotImplementedException.
            if (type == typeof(Boolean)) return ToDataType(TypeCode.Boolean);
            if (type == typeof(Char)) return ToDataType(TypeCode.Char);
            if (type == typeof(sbyte)) return ToDataType(TypeCode.SByte);
            if (type == typeof(byte)) return ToDataType(TypeCode.Byte);
            if (type == typeof(Int16)) return ToDataType(TypeCode.Int16);
            if (type == typeof(UInt16)) return ToDataType(TypeCode.UInt16);
            if (type == typeof(Int32)) return ToDataType(TypeCode.Int32);
            if (type == typeof(UInt32)) return ToDataType(TypeCode.UInt32);
            if (type == typeof(Int64)) return ToDataType(TypeCode.Int64);
            if (type == typeof(UInt64)) return ToDataType(TypeCode.UInt64);
            if (type == typeof(Single)) return ToDataType(TypeCode.Single);
            if (type == typeof(Double)) return ToDataType(TypeCode.Double);
            if (type == typeof(Decimal)) return ToDataType(TypeCode.Decimal);
            if (type == typeof(String)) return ToDataType(TypeCode.String);
            // TryToDataType(Type) rethrows this exception, so callers of the Try form still see
            // it.
            throw new NotImplementedException(String.Format("{0} not implemented yet.", type));
        }
        /// <summary>
        /// Returns the TypeCode that corresponds to this DataType.
        /// Throws an ArgumentException if no TypeCode exists.
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static TypeCode ToTypeCode(this DataType dataType) {
            TypeCode typeCode;
            if (!dataType.TryToTypeCode(out typeCode)) throw new ArgumentException("No TypeCode exists for this DataType.", "dataType");
            return typeCode;
        }
        /// <summary>
        /// Returns the type that corresponds to this datatype.
        /// Throws a NotImplementedException for any other DataType.
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static Type ToType(this DataType dataType) {
            TypeCode typeCode;
            if (dataType.TryToTypeCode(out typeCode)) {
                switch (typeCode) {
                    case TypeCode.Boolean: return typeof(Boolean);
                    case TypeCode.Char: return typeof(Char);
                    case TypeCode.SByte: return typeof(sbyte);
                    case TypeCode.Byte: return typeof(byte);
                    case TypeCode.Int16: return typeof(Int16);
                    case TypeCode.UInt16: return typeof(UInt16);
                    case TypeCode.Int32: return typeof(Int32);
                    case TypeCode.UInt32: return typeof(UInt32);
                    case TypeCode.Int64: return typeof(Int64);
                    case TypeCode.UInt64: return typeof(UInt64);
                    case TypeCode.Single: return typeof(Single); // float
                    case TypeCode.Double: return typeof(Double);
                    case TypeCode.Decimal: return typeof(Decimal);
                    case TypeCode.String: return typeof(String);
                    default: break;
                }
            }
            // Reached both for a DataType with no TypeCode and for a TypeCode with no case in the
            // switch.
            throw new NotImplementedException(String.Format("{0} not implemented yet.", dataType));
        }

        /// <summary>
        /// Attempts to convert the TypeCode to a corresponding DataType.
        /// The result is provided in the parameter dataType. 
        /// </summary>
        /// <param name="typeCode">Converted from.</param>
        /// <param name="dataType">Converted to.</param>
        public static bool TryToDataType(this TypeCode typeCode, out DataType dataType) {
            // dataType receives the cast even when false is returned, so callers must check the
            // result before using it.
            dataType = (DataType)typeCode;
            return Enum.IsDefined(typeof(DataType), dataType);
        }
 
        /// <summary>
        /// Sets dataType to the corresponding DataType and returns true.
        /// Rethrows NotImplementedException for types that are not implemented; returns false with DataType.Unknown on any other failure.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public static bool TryToDataType(this Type type, out DataType dataType) {
            // Unknown is the result only for failures other than NotImplementedException.
            dataType = DataType.Unknown;
            try {
                dataType = ToDataType(type);
                return true;
            }
            catch (NotImplementedException notImplEx) {
                // Unsupported types propagate instead of returning false.
                throw notImplEx;
            }
            catch {
                return false;
            }
        }
        public static bool TryToTypeCode(this DataType dataType, out TypeCode typeCode) {            
            typeCode = (TypeCode)dataType;
            // This checks DataType membership, not TypeCode membership. A DataType whose number
            // lies outside TypeCode gives an undefined TypeCode, and that is why ConvertToDataType
            // also checks the TypeCode.
            return Enum.IsDefined(typeof(DataType), (DataType)typeCode);
        }

        public static byte ToUnderlyingByte(this DataType dataType) {
            // Guards the byte cast below. If the enum's underlying type ever grew, values could be
            // silently truncated.
            if (Enum.GetUnderlyingType(typeof(DataType)) != typeof(byte)) throw new ArgumentOutOfRangeException("dataType", String.Format("Underlying type of {0} is not {1}! Callers of this method need to be updated to reflect this!", nameof(DataType), typeof(byte)));

            return (byte)dataType;
        }
    }
}
