/*
 * Maps a boolean to WPF visibility, shown when true, unless the converter parameter's text is
 * exactly "Collapsed", which inverts the mapping; it converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null parameter makes this comparison succeed, so the default mapping where true
            // shows the element applies.
            if (parameter?.ToString() != "Collapsed")
            {
                return ((bool)value ? Visibility.Visible : Visibility.Collapsed);
            }
            else
            {
                return ((bool)value ? Visibility.Collapsed : Visibility.Visible);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
