/*
 * Turns a count into consecutive integers starting at the parameter, or at 0 when there is no
 * parameter, and recovers the count on the way back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    [ValueConversion(typeof(int), typeof(IEnumerable<int>))]
    public class IntRangeConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int count = (value as IConvertible ?? throw new ArgumentException("Must be convertible to Int32!", nameof(value))).ToInt32(culture);
            int start = parameter == null ? 0 : (parameter as IConvertible ?? throw new ArgumentException("Must be convertible to Int32!", nameof(parameter))).ToInt32(culture);
            // Example: value 3 with parameter 5 gives 5, 6, 7. A negative count makes
            // Enumerable.Range throw.
            return Enumerable.Range(start, count);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<int> range = value as IEnumerable<int> ?? throw new ArgumentException("Must be IEnumerable.");
            // An empty sequence makes First throw, so ConvertBack needs at least one element.
            int start = range.First();
            int count = (range.Last() - start) + 1;
            // The span from first to last must match the element count; example: 5, 6, 7 gives 7 -
            // 5 + 1 = 3 and passes. Only the count is returned, and the start is lost.
            if (count != range.Count())
                throw new ArgumentException("Does not enumerate over a range of integers.", nameof(value));
            return count;
        }
        #endregion
    }
}
