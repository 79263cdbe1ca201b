/*
 * Writes a value into a component's property after converting it to the property's type.
 * SetValueFrom converts first, trying direct assignment, then the descriptor's TypeConverter with
 * the invariant culture, then Convert.ChangeType, and passes the result to
 * PropertyDescriptor.SetValue.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DevExpress.Garsator.Gantt.Native {
    internal static class PropertyDescriptorExtensions {
        public static void SetValueFrom(this PropertyDescriptor descriptor, object component, object value) {
            descriptor.SetValue(component, descriptor.ConvertFrom(value));
        }
        static Type DataType(this PropertyDescriptor descriptor) {
            Type type = descriptor.PropertyType;
            // Unwraps Nullable so that, for an int? property, conversion targets int.
            return Nullable.GetUnderlyingType(type) ?? type;
        }
        static object ConvertFrom(this PropertyDescriptor descriptor, object value) {
            // Null is passed through unconverted, leaving SetValue to handle it.
            if (value == null) return null;
            Type type = descriptor.DataType();
            Type valueType = value.GetType();
            // A value already of the target type, or of a derived type, is returned as is.
            if (type.IsAssignableFrom(valueType)) return value;
            TypeConverter converter = descriptor != null ? descriptor.Converter : null;
            // For example, the string "12" for an int property goes through the converter and
            // becomes 12.
            if (converter != null && converter.CanConvertFrom(valueType))
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            return ChangeType(value, type);
        }
        static object ChangeType(object value, Type type) {
            if (type.IsEnum) {
                Type valueType = value.GetType();
                if (valueType.IsEnum) {
                    Type underlyingType = type.GetEnumUnderlyingType();
                    // Between two enum types with the same underlying type, the value keeps its
                    // number: it is converted to that underlying type and rebuilt as the target
                    // enum.
                    if (underlyingType == valueType.GetEnumUnderlyingType())
                        return Enum.ToObject(type, Convert.ChangeType(value, underlyingType));
                }
            }
            try {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            } catch(InvalidCastException e) {
                // Rethrows with both type names in the message, keeping the original exception as
                // the inner one.
                throw new InvalidCastException("Invalid cast from '" + value.GetType().Name + "' to '" + type.Name + "'.", e);
            }
        }
    }
}
