/*
 * Wraps a child-nodes selector in a binding Mapping whose converter calls the selector on each
 * bound value to produce that item's children. The conversion is one-way, and converting back
 * throws.
 */
using System;
using System.Text;
using DevExpress.Garsator.Grid;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;
using System.Windows.Data;
using System.Globalization;
namespace DevExpress.Garsator.Gantt.Native {
	static class ChildNodesSelectorExtensions {
		public static Mapping ToMapping(this IChildNodesSelector selector) {
			return selector.With(x => new Mapping { Converter = new ChildNodesSelectorConverter(x) });
		}
		sealed class ChildNodesSelectorConverter : IValueConverter {
			readonly IChildNodesSelector selector;
			public ChildNodesSelectorConverter(IChildNodesSelector selector) {
				// Rejecting a null selector here means Convert can call it without a check.
				Guard.ArgumentNotNull(selector, "selector");
				this.selector = selector;
			}
			object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture) {
				return selector.SelectChildren(value);
			}
			object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
				throw new NotSupportedException();
			}
		}
	}
}
