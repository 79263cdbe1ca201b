/*
 * Converts any IConvertible value with Convert.ChangeType under the binding's culture, and rejects
 * other values with ArgumentException. On the way back, a Type given as the converter parameter
 * overrides the binding's target type.
 */
using System;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    public class IConvertibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              global::System.Globalization.CultureInfo culture)
        {
            if (!(value is IConvertible convertible)) throw new ArgumentException(
                                                          $"Must implement {typeof(IConvertible)}.", nameof(value));
            // Only a null parameter or a Type parameter is accepted here; the conversion below
            // uses targetType.
            if (!(parameter is Type) && parameter != null) throw new ArgumentException(
                                                               $"Must be a {typeof(Type)}.", nameof(parameter));

            return System.Convert.ChangeType(convertible, targetType, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  global::System.Globalization.CultureInfo culture)
        {
            if (!(value is IConvertible convertible)) throw new ArgumentException(
                                                          $"Must implement {typeof(IConvertible)}.", nameof(value));
            // For example, a parameter of typeof(int) turns the string "42" into the int 42,
            // whatever the bound property's type is.
            Type convertTo = parameter as Type ?? targetType;
            return System.Convert.ChangeType(convertible, convertTo, culture);
        }
    }
}
