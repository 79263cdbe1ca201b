/*
 * Maps true to Visible and false to Collapsed, and maps back with only Visible counting as true,
 * so Hidden and Collapsed both read as false.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    public class BoolVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((bool)value == false) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Visibility)value == Visibility.Visible;
        }
    }
}
