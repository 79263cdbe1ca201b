/*
 * Formats the first bound value with a format string taken from the second bound value. For
 * example, the values 3.14159 and "F2" yield the format "{0:F2}" and the text "3.14". The
 * converter is usable directly as a markup extension.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
namespace DevExpress.Garsator.Gantt.Native {
	public sealed class StringFormatConverter : MarkupExtension, IMultiValueConverter {
		public override object ProvideValue(IServiceProvider serviceProvider) {
			return this;
		}
		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
			// Any other shape of input yields an empty string. String.Format here uses the current
			// culture, not the culture argument.
			if(values.Length == 2 && targetType == typeof(string) && values[1] is string)
				return string.Format("{0:" + values[1] + "}", values[0]);
			return string.Empty;
		}
		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
