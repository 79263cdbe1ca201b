using CalvoMex.Enums;
using System;
using System.Diagnostics;
using System.Linq;

namespace CalvoMex.Data
{
    /// <summary>
    /// Pairs a value with the DataType derived from it. Every constructor and the Value setter
    /// derive DataType again, so the two always agree.
    /// </summary>
    public struct DataTypeValue
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataType _dataType;
        /// <summary>
        /// Data type of Value property.
        /// </summary>
        public DataType DataType
        {
            get { return _dataType; }
            private set { _dataType = value; }
        }
        private object _value;
        /// <summary>
        /// The value from some measurement output.
        /// </summary>
        public object Value {
            get { return _value; }
            set {
                _value = value;
                // DataType always follows Value. A value of an unsupported type throws
                // ArgumentException here.
                DataType = DataTypeFromValue(_value);
            }
        }
        public DataTypeValue(object value) {
            _value = value;
            _dataType = DataTypeFromValue(value);
        }
        public DataTypeValue(DataType dataType, object value)
            : this(value) {
            // The given type is only checked against the value and is never used to convert it. A
            // mismatch throws.
            if (dataType != this.DataType) {
                throw new ArgumentException("Must be representative of value", "dataType");
            }
        }
        private static DataType DataTypeFromValue(object value) {
            DataType dt;
            // The TypeCode lookup comes first. The Type lookup is the fallback, and for types
            // outside its list it throws NotImplementedException instead of reaching the
            // ArgumentException below.
            if (Convert.GetTypeCode(value).TryToDataType(out dt)) {
                return dt;
            } else if (value.GetType().TryToDataType(out dt)) {
                return dt;
            } else throw new ArgumentException(String.Format("{0} is not supported for {1} objects.", value.GetType(), typeof(DataTypeValue).Name), "value");
        }

        public static DataTypeValue ConvertToDataType(object value, DataType convertType) {
			TypeCode convertTypeCode;
            // A direct ChangeType by TypeCode is used only when convertType maps to a real
            // TypeCode and the value is IConvertible.
            if (convertType.TryToTypeCode(out convertTypeCode) && Enum.IsDefined(typeof(TypeCode), convertTypeCode) && value is IConvertible) {
                return new DataTypeValue(convertType, Convert.ChangeType(value, convertTypeCode));
            }
            else {
				if (value is IConvertible)
                {
                    try {
                        // ToType throws NotImplementedException for a DataType it has no case for.
                        return new DataTypeValue(convertType, Convert.ChangeType(value, convertType.ToType()));
                    }
                    catch (InvalidCastException invalCast) {
                        throw invalCast;
                    }
                }
                DataType dataType;
                // A value that is not IConvertible passes only when it already has the asked
                // DataType.
                if (value.GetType().TryToDataType(out dataType)) {
                    if (dataType == convertType) return new DataTypeValue(value);
                    throw new ArgumentException(String.Format("Cannot convert {0} to {1}.", dataType, convertType), "convertType");
                }
                else throw new ArgumentException(String.Format("{0} of Type {1} is not supported for conversion.", value, value.GetType()), "value");
            }
        }
        /// <summary>
        /// Attempts to convert the given value to the type represented by the given DataType and returns the trivalue.
        /// If the value cannot be converted convertedValue will be set to default.
        /// </summary>
        /// <param name="value">Value to be converted.</param>
        /// <param name="convertType">DataType type that value will be converted to.</param>
        /// <param name="convertedValue">If no exception is thrown convertedValue becomes the converted value.</param>
        /// <returns></returns>
        public static bool TryConvertToDataType(object value, DataType convertType, out DataTypeValue convertedValue) {
            // Any exception, including an unsupported type, gives false.
            try {
                convertedValue = ConvertToDataType(value, convertType);
                return true;
            }
            catch {
                convertedValue = default(DataTypeValue);
                return false;
            }
        }
            public void Deconstruct(out DataType dataType, out object value) {
            dataType = DataType;
            value = Value;
        }
        /// <summary>
        /// Arrays are copied, so the copy can't be changed through the original.
        /// </summary>
        public DataTypeValue Clone() {
            // The constructor checks again that DataType matches the copied value. Array.Clone is
            // shallow, so reference elements stay shared.
            return new DataTypeValue(DataType, Value is Array array ? array.Clone() : Value);
        }
        /// <summary>
        /// Enum values are converted to the asked enum by their number.
        /// </summary>
        public T Get<T>() {
            // Enum.ToObject needs an integral Value. For other T, a type mismatch throws
            // InvalidCastException.
            return typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), Value) : (T)Value;
        }
        /// <summary>
        /// Equal when of the same data type with equal values; arrays compare element by element.
        /// </summary>
        public static bool operator ==(DataTypeValue left, DataTypeValue right) {
            return left.DataType == right.DataType
                && System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(left.Value, right.Value);
        }
        public static bool operator !=(DataTypeValue left, DataTypeValue right) {
            return !(left == right);
        }
        public override bool Equals(object obj) {
            return obj is DataTypeValue other && this == other;
        }
        public override int GetHashCode() {
            // The hash uses DataType only, so arrays that are equal element by element hash alike,
            // as == requires.
            return DataType.GetHashCode();
        }
    }
}
