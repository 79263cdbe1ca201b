/*
 * Divides the bound value by the converter parameter, both turned into double with the binding
 * culture, and multiplies to convert back. Either side that is not IConvertible throws
 * ArgumentException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    [ValueConversion(typeof(IConvertible), typeof(double), ParameterType = typeof(IConvertible))]
    public class DivideByConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double init = (value as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(value))).ToDouble(culture);
            double part = (parameter as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(parameter))).ToDouble(culture);
            // Double division does not throw on zero: a parameter of 0 gives infinity, or NaN for
            // 0/0. Example: value 10 with parameter "4" gives 2.5, and back 2.5 * 4 gives 10.
            return init / part;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (value as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(value))).ToDouble(culture);
            double part = (parameter as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(parameter))).ToDouble(culture);
            return result * part;
        }
        #endregion
    }
}
