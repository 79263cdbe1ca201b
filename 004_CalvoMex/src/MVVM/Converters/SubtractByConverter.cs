/*
 * Subtracts the converter parameter from the bound value, both turned into double with the binding
 * culture, and adds it back in ConvertBack.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    [ValueConversion(typeof(IConvertible), typeof(double), ParameterType = typeof(IConvertible))]
    public class SubtractByConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double init = (value as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(value))).ToDouble(culture);
            double minus = (parameter as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(parameter))).ToDouble(culture);
            // Example: value 10 with parameter 3 gives 7, and back 7 + 3 gives 10. A value or
            // parameter that is not IConvertible throws ArgumentException instead of giving a
            // result.
            return init - minus;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (value as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(value))).ToDouble(culture);
            double minus = (parameter as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(parameter))).ToDouble(culture);
            return result + minus;
        }
        #endregion
    }
}
