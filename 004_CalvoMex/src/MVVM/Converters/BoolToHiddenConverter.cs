/*
 * Inverts a boolean into WPF visibility: true collapses the element and false shows it. Converting
 * back yields true for every visibility other than Visible, Hidden included.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    public class BoolToHiddenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((bool)value == true) ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((Visibility)value != Visibility.Visible) ? true : false;
        }
    }
}
