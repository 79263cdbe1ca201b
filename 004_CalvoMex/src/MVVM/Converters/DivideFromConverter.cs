/*
 * Divides the converter parameter by the bound value, both turned into double with the binding
 * culture. Because whole / x undoes itself, ConvertBack uses the same formula.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    [ValueConversion(typeof(IConvertible), typeof(double), ParameterType = typeof(IConvertible))]
    public class DivideFromConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double init = (value as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(value))).ToDouble(culture);
            double whole = (parameter as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(parameter))).ToDouble(culture);
            // Example: parameter 100 and value 4 give 25; converting back, 100 / 25 gives 4. A
            // value of 0 gives infinity instead of throwing.
            return whole / init;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (value as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(value))).ToDouble(culture);
            double whole = (parameter as IConvertible ?? throw new ArgumentException("Not convertible to double.", nameof(parameter))).ToDouble(culture);
            return whole / result;
        }
        #endregion
    }
}
