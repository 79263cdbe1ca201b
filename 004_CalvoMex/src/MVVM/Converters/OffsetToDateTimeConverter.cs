/*
 * Converts a DateTimeOffset into a DateTime whose kind is picked by a DateTimeKind parameter, with
 * Utc when the parameter is absent or of another type, and builds a DateTimeOffset again on the
 * way back. A value that is not a DateTimeOffset yields UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    [ValueConversion(typeof(DateTimeOffset), typeof(DateTime), ParameterType = typeof(DateTimeKind))]
    public class OffsetToDateTimeConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTimeOffset offset)
            {
                DateTimeKind kind = parameter is DateTimeKind k ? k : DateTimeKind.Utc;
                switch (kind)
                {
                    case DateTimeKind.Utc:
                        // Example: 10:00 at +02:00 gives 08:00 with kind Utc; Local shifts to the
                        // machine's zone, and the default branch keeps the 10:00 clock time with
                        // kind Unspecified.
                        return offset.UtcDateTime;
                    case DateTimeKind.Local:
                        return offset.LocalDateTime;
                    // Impossible to convert a DateTimeOffset to an Unspecified DateTime.
                    // The default branch handles this case by doing inherent conversion.
                    case DateTimeKind.Unspecified:
                    default:
                        return offset.DateTime;
                }
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime dt)
            {
                DateTimeKind kind = parameter is DateTimeKind k ? k : DateTimeKind.Utc;
                // An Unspecified DateTime is first stamped with the parameter's kind; the
                // DateTimeOffset constructor then uses offset zero for Utc and the local offset
                // otherwise.
                if (dt.Kind == DateTimeKind.Unspecified)
                {
                    dt = DateTime.SpecifyKind(dt, kind);
                }
                return new DateTimeOffset(dt);
            }
            // Handle conversion back into null-ables.
            else if (targetType.IsValueType && Nullable.GetUnderlyingType(targetType) == null)
            {
                return Binding.DoNothing;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
