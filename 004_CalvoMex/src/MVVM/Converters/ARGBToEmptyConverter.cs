/*
 * WPF value converter that turns a Color into a single space string, whatever the color;
 * converting back is not supported.
 */
namespace CalvoMex.MVVM.Converters;

using System;
using System.Windows.Data;
using System.Windows.Media;

public class ARGBToEmptyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Unboxing makes a null or non-Color value throw before the constant is returned.
        var color = (Color)value;
        return " ";
    }
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
