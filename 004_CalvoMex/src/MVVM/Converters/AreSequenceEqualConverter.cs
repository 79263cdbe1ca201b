/*
 * Multi-binding converter that returns true when every bound value enumerates the same items, in
 * the same order, as the first one. An empty values array throws, and any value still UnsetValue
 * yields false rather than an error.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    [ValueConversion(typeof(IEnumerable), typeof(bool))]
    public class AreSequenceEqualConverter : IMultiValueConverter
    {
        #region Methods
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length == 0)
                throw new ArgumentOutOfRangeException(nameof(values), "Must have at least one value.");
            // Check if all sequences are having loaded.
            else if (values.Any(o => o == DependencyProperty.UnsetValue))
                return false;
            
            else
            {
                bool init = true;
                // A first value that is not an IEnumerable throws here; later non-enumerable
                // values make the Cast below throw instead.
                IEnumerable first = values[0] as IEnumerable ?? throw new ArgumentException("Values must be IEnumerable.", nameof(values));
                // The first value is compared with itself too, and the loop does not stop early.
                // Example: [1,2], [1,2], [2,1] gives true, true, false, so the result is false.
                foreach (IEnumerable enumerable in values.Cast<IEnumerable>())
                {
                    init &= enumerable.Cast<object>().SequenceEqual(first.Cast<object>());
                }
                return init;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
