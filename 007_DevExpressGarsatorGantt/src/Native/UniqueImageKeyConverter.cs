/*
 * A binding converter usable directly as a XAML markup extension that builds a key string. A null
 * value returns Key alone; otherwise the value's hash code is appended, so Key "img" with hash 42
 * gives "img42". Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
namespace DevExpress.Garsator.Gantt.Native {
	public sealed class UniqueImageKeyConverter : MarkupExtension, IValueConverter {
		public string Key { get; set; }
		public override object ProvideValue(IServiceProvider serviceProvider) {
			return this;
		}
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			if(value == null)
				return Key;
			return string.Format("{0}{1}", Key, value.GetHashCode().ToString());
		}
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotImplementedException();
		}
	}
}
