/*
 * Subtracts the bound value from the converter parameter, both turned into double with the binding
 * culture. Because p - x undoes itself, ConvertBack uses the same formula.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    [ValueConversion(typeof(IConvertible), typeof(double), ParameterType = typeof(IConvertible))]
    public class SubtractFromConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double init = (value as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(value))).ToDouble(culture);
            double minus = (parameter as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(parameter))).ToDouble(culture);
            // Example: parameter 10 and value 3 give 7; converting back, 10 - 7 gives 3. A value
            // or parameter that is not IConvertible throws ArgumentException instead of giving a
            // result.
            return minus - init;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (value as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(value))).ToDouble(culture);
            double minus = (parameter as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(parameter))).ToDouble(culture);
            return minus - result;
        }
        #endregion
    }
}
