/*
 * A one-way WPF multi-binding converter that yields true when every bound value equals the first
 * one; converting back is refused by throwing NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CalvoMex.MVVM
{
    public class AreEqualConverter
        : IMultiValueConverter
    {


        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            if (values.Length == 0) throw new ArgumentOutOfRangeException("values", "Must have at least one value.");
            // The result is always a boxed bool, even when a string target is requested, and any
            // other target type throws.
            if (targetType != typeof(bool) && targetType != typeof(string) && targetType != typeof(object)) throw new NotImplementedException();

            bool bValuesAreEqual = true;
            object firstObj = values[0];
            foreach (object obj in values) {
                // The static object.Equals handles nulls, so two nulls count as equal; [1, 1, 2]
                // yields false because the loop does not stop at the first mismatch.
                if (!Equals(obj, firstObj)) bValuesAreEqual = false;
            }

            return bValuesAreEqual;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
            // no reverse binding is allowed, because of the complexity.
            throw new NotSupportedException();
        }
     
    }
}
