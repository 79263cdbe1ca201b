/*
 * Lets TypeDescriptor convert UnixTime32 values. Conversion from a value takes a UnixTime32 as it
 * is, a DateTimeOffset through its explicit cast, or any integer width narrowed to Int32 seconds.
 * Conversion to another type goes through the value's IConvertible.ToType and falls back to the
 * base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CalvoMex.DataTypes.DateTime
{
	/// <summary>
	/// Lets UnixTime32 be converted through TypeDescriptor from integer seconds and
	/// DateTimeOffset, and to the types its IConvertible members support.
	/// </summary>
	public class UnixTime32Converter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(UnixTime32) || sourceType == typeof(DateTimeOffset))
				return true;

			// Type codes cover every integer width in one switch; Boolean, Char, floating point
			// and Decimal fall through to the base converter.
			switch (Type.GetTypeCode(sourceType))
			{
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
			switch (value)
			{
				case UnixTime32 _:
					return value;
				case DateTimeOffset offset:
					return (UnixTime32) offset;
			}

			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.UInt16:
				case TypeCode.UInt32:
				case TypeCode.UInt64:
					// Convert.ToInt32 throws OverflowException outside the Int32 range.
					return new UnixTime32(Convert.ToInt32(value, culture));
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(UnixTime32) || destinationType == typeof(DateTimeOffset))
				return true;

			switch (Type.GetTypeCode(destinationType))
			{
				// These destinations are only advertised here; whether one actually converts is
				// decided by the value's ToType in ConvertTo.
				case TypeCode.String:
				case TypeCode.DateTime:
				case TypeCode.Int32:
				case TypeCode.Int64:
				case TypeCode.Double:
				case TypeCode.Decimal:
				case TypeCode.Single:
					return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
			Type destinationType)
		{
			// This cast sits outside the try, so a value without IConvertible fails with
			// InvalidCastException rather than NotSupportedException.
			var convertible = (IConvertible) value;

			try
			{
				return convertible.ToType(destinationType, culture);
			}
			catch (Exception e)
			{
				// A ToType failure is retried through the base converter; if that cannot convert
				// either, its message is kept and the ToType exception becomes the inner one.
				try
				{
					return base.ConvertTo(context, culture, value, destinationType);
				}
				catch (NotSupportedException innerException)
				{
					throw new NotSupportedException(innerException.Message, e);
				}
			}
		}
	}
}
