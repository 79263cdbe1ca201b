/*
 * Filters a sequence down to the items of one type by calling Enumerable.OfType through
 * reflection, since the type is known only at run time. A null value passes through as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;

namespace CalvoMex.MVVM.Converters
{
    [ValueConversion(typeof(IEnumerable), typeof(IEnumerable<>), ParameterType = typeof(Type))]
    public class IEnumerableOfTypeConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            IEnumerable enumerable = value as IEnumerable ?? throw new ArgumentException("Not an IEnumerable.", nameof(value));
            // When the binding target is IEnumerable<T>, T is used and the parameter is ignored;
            // otherwise the parameter must be a Type. Example: target IEnumerable<string> filters
            // to strings, while an object target with parameter typeof(int) filters to ints.
            Type type = targetType.IsConstructedGenericType && targetType.GetGenericTypeDefinition() == typeof(IEnumerable<>) ?
                targetType.GenericTypeArguments[0] : (parameter as Type ?? throw new ArgumentException($"Not a {nameof(Type)} nor is {nameof(targetType)} a constructed {typeof(IEnumerable<>)}."));
            // The result is OfType's lazy sequence, so the source is enumerated each time the
            // target reads it.
            return typeof(Enumerable)
                .GetMethod(nameof(Enumerable.OfType), BindingFlags.Static | BindingFlags.Public)
                .MakeGenericMethod(type)
                .Invoke(null, new[] { enumerable });
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
