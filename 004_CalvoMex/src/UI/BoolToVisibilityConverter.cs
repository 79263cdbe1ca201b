/*
 * WPF converter that shows an element for true and collapses it for false; converting back maps
 * only Visible to true.
 */
namespace CalvoMex.UI;

using System;
using System.Windows;
using System.Windows.Data;

public class BoolToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // A null or non-bool value throws here.
        bool boolValue = (bool)value;
        if (boolValue == false)
            return Visibility.Collapsed;
        else
            return Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Hidden, Collapsed and any non-Visibility value, null included, convert back to false.
        if (value is Visibility && (Visibility)value == Visibility.Visible)
        {
            return true;
        }
        else
            return false;
    }
}
