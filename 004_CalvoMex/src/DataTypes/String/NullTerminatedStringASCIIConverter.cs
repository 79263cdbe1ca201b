using System;
using System.ComponentModel;
using System.Globalization;
using CalvoMex.DataTypes.Char;

namespace CalvoMex.DataTypes.String
{
	/// <summary>
	/// This type converter converts an array of bytes to and from the <see cref="NullTerminatedStringASCII" />
	/// type.
	/// </summary>
	public class NullTerminatedStringASCIIConverter : TypeConverter
	{
		/// <summary>
		/// Returns a value indicating whether this converter can convert an object of the given
		/// source type to the type of this converter.
		/// </summary>
		/// <param name="context">
		/// An ITypeDescriptorContext that provides a format context.
		/// </param>
		/// <param name="sourceType">
		/// A Type that represents the type you want to convert from.
		/// </param>
		/// <returns>
		/// Returns true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Each type accepted here must have a matching branch in ConvertFrom.
			if (sourceType == typeof(NullTerminatedStringASCII))
				return true;

			var sourceTypeCode = Type.GetTypeCode(sourceType);

			switch (sourceTypeCode)
			{
				default:
					break;
				case TypeCode.String:
				case TypeCode.Char:
					return true;
			}

			// CharASCII and CharASCII[] have TypeCode.Object, so they are checked by type rather
			// than in the switch.
			if (sourceType == typeof(CharASCII))
				return true;
			else if (sourceType == typeof(CharASCII[]))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Converts the given value to the type of this converter.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo. If null is passed the current culture is assumed.</param>
		/// <param name="value">The object to convert.</param>
		/// <exception cref="NotSupportedException">The conversion cannot be performed.</exception>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A null value throws NullReferenceException here.
			if (value.GetType() == typeof(NullTerminatedStringASCII))
				return value;

			var valueType = value.GetType();
			var valueTypeCode = Type.GetTypeCode(valueType);

			switch (valueTypeCode)
			{
				default:
					break;
				case TypeCode.String:
					// Goes through the explicit string cast, so an embedded null truncates the
					// result.
					return (NullTerminatedStringASCII) (string) value;
				case TypeCode.Char:
					// A single char becomes a one-character string plus terminator.
					return new NullTerminatedStringASCII(new CharASCII[1] {(CharASCII) (char) value});
			}

			if (valueType == typeof(CharASCII))
			{
				return new NullTerminatedStringASCII(new CharASCII[1] {(CharASCII) value});
			}
			else if (valueType == typeof(CharASCII[]))
			{
				// The constructor copies the array, so the caller's array is not shared.
				return new NullTerminatedStringASCII((CharASCII[]) value);
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(NullTerminatedStringASCII))
				return true;

			var destinationTypeCode = Type.GetTypeCode(destinationType);

			switch (destinationTypeCode)
			{
				default:
					break;
				case TypeCode.String:
					return true;
			}

			if (destinationType == typeof(CharASCII[]))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
			Type destinationType)
		{
			// Assumes the value implements IConvertible; other values throw InvalidCastException
			// here, outside the try.
			var convertible = (IConvertible) value;

			try
			{
				// Conversion is delegated to the value's own ToType; the base converter is only a
				// fallback when that throws.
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
					// Keeps the ToType failure as the inner exception so the first cause is not
					// lost.
					throw new NotSupportedException(innerException.Message, e);
				}
			}
		}
	}
}
