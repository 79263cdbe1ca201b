/*
 * Negates a bound boolean in both directions.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    public class FlipBoolConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or null value counts as false and shows as true; ConvertBack has no such
            // guard and throws on anything not a bool.
            if (value == DependencyProperty.UnsetValue || value == null)
                return true;

            bool init = (bool)value;
            return !init;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool init = (bool)value;
            return !init;
        }
        #endregion
    }
}
