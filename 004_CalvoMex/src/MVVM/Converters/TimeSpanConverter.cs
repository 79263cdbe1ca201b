/*
 * WPF value converter for TimeSpan bindings: with the parameter "TotalMilliseconds" it shows the
 * span as a millisecond count and turns such a count back into a TimeSpan, otherwise it only
 * changes the type.
 */
namespace CalvoMex.MVVM.Converters;

using System;
using System.Windows.Data;

public class TimeSpanConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // The value must already be a TimeSpan, because ChangeType cannot build one from a string
        // or a number.
        var timeSpan =(TimeSpan)System.Convert.ChangeType(value,typeof(TimeSpan),culture);
        switch (parameter)
        {
            case "TotalMilliseconds":
                return System.Convert.ChangeType(timeSpan.TotalMilliseconds,targetType,culture);
            default:
                return System.Convert.ChangeType(value,targetType,culture);
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        switch (parameter)
        {
            case "TotalMilliseconds":
                // Example: 1500 becomes a TimeSpan of 1.5 seconds, which ChangeType then returns
                // only for a TimeSpan or object target.
                return System.Convert.ChangeType(TimeSpan.FromMilliseconds(System.Convert.ToDouble(value,culture)),targetType);
            default:
                return System.Convert.ChangeType(value,targetType);
        }
    }
}
