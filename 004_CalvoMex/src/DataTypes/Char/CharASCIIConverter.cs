/*
 * Converts between CharASCII and the built-in char and integer types for component-model callers.
 * Incoming values are checked by type code and turned into CharASCII through its constructor or
 * its explicit char cast. Outgoing conversions go through CharASCII's own IConvertible.ToType, and
 * only if that throws is the base TypeConverter tried.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CalvoMex.DataTypes.Char
{
	public class CharASCIIConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(CharASCII))
				return true;

			// Incoming conversions accept Char and the eight integer type codes; String is
			// accepted only if the base converter allows it.
			var sourceTypeCode = Type.GetTypeCode(sourceType);

			switch (sourceTypeCode)
			{
				default:
					break;
				case TypeCode.Char:
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value.GetType() == typeof(CharASCII))
				return value;

			var valueType = value.GetType();
			var valueTypeCode = Type.GetTypeCode(valueType);

			switch (valueTypeCode)
			{
				default:
					break;
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					// Convert.ToSByte throws OverflowException above 127 (for example 200), and a
					// negative result such as -5 is then rejected by the CharASCII constructor.
					return new CharASCII(Convert.ToSByte(value, culture));
				case TypeCode.Char:
					// The boxed char must be unboxed as char before the explicit char-to-CharASCII
					// operator can apply.
					return (CharASCII) (char) value;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(CharASCII))
				return true;

			var destinationTypeCode = Type.GetTypeCode(destinationType);

			switch (destinationTypeCode)
			{
				default:
					break;
				case TypeCode.Char:
				case TypeCode.String:
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
			Type destinationType)
		{
			// The value is assumed to be IConvertible; anything else fails this cast with
			// InvalidCastException.
			var convertible = (IConvertible) value;

			try
			{
				return convertible.ToType(destinationType, culture);
			}
			catch (Exception e)
			{
				try
				{
					return base.ConvertTo(context, culture, value, destinationType);
				}
				catch (NotSupportedException innerException)
				{
					// The ToType failure is kept as the inner exception so its cause is not lost.
					throw new NotSupportedException(innerException.Message, e);
				}
			}
		}
	}
}
