/*
 * Holds the list of colors handed out to Gantt resources, and converts it to and from a
 * comma-separated string. Resources draw colors through two stores on the view. ResourceColorsRest
 * is a queue of colors not yet handed out, and UsedResourceColors maps each resource key to its
 * color. UpdateResourceColors rebuilds both stores from scratch, while UpdateColor handles a
 * single resource whose key may have changed.
 */
namespace DevExpress.Garsator.Gantt.Native {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;

	using DevExpress.Data.Helpers;
	using DevExpress.Mvvm.Native;
	using DevExpress.Utils;

	[TypeConverter(typeof(GanttResourcePaletteTypeConverter))]
	public sealed class GanttResourcePalette {
		class GanttResourcePaletteTypeConverter : TypeConverter {
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
				return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
			}
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
				return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
			}
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
				return value is GanttResourcePalette && destinationType == typeof(string) ?
					((GanttResourcePalette)value).ToString(culture) : base.ConvertTo(context, culture, value, destinationType);
			}
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
				// Splits the string on commas, trims each entry and parses it with the WPF
				// ColorConverter, so "Red, #FF00FF00" gives two colors and the output of ToString
				// parses back; the Select is deferred, so parsing runs whenever Colors is
				// enumerated rather than during ConvertFrom.
				return value is string ?
					new GanttResourcePalette(((string)value).Split(',').Select((string x) => (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(x.Trim()))) :
					base.ConvertFrom(context, culture, value);
			}
			static readonly System.Windows.Media.ColorConverter ColorConverter = new System.Windows.Media.ColorConverter();
		}
		public IEnumerable<System.Windows.Media.Color> Colors { get; }
		public GanttResourcePalette(IEnumerable<System.Windows.Media.Color> colors) {
			Guard.ArgumentNotNull(colors, nameof(colors));
			Colors = colors;
		}
		public override string ToString() {
			return String.Join(", ", Colors.Select(x => x.ToString()));
		}
		public string ToString(IFormatProvider provider) {
			return String.Join(", ", Colors.Select(x => x.ToString(provider)));
		}
	}
	static class GanttViewResourcePaletteExtension {
		/// <summary>
		/// A resource whose ActualColor holds a value keeps that color; otherwise the color stored
		/// under oldKey goes back to the queue before one is drawn for the current key, so the
		/// resource gets its old color again only when no other color was waiting.
		/// </summary>
		public static void UpdateColor(this GanttView view, GanttResourceData resourceData, object oldKey) {
			resourceData.Color = resourceData.ActualColor.Return(
				x => new System.Windows.Media.Color?(x.Value),
				() => { view.ReturnResourceColor(oldKey); return view.RequestResourceColor(resourceData.Key); });
		}
		public static void UpdateResourceColors(this GanttView view) {
			// Both stores are emptied and every resource is passed with a null oldKey, so nothing
			// is returned to the queue and colors are handed out again from the start of the
			// palette in resource order.
			view.ResourceColorsRest.Clear();
			view.UsedResourceColors.Clear();
			view.Resources().ForEach(x => view.UpdateColor(x, null));
		}
		/// <summary>
		/// A key that already has a color gets the same one back; otherwise the first waiting color
		/// is taken, and the queue is refilled with the whole palette when it is empty. With Red,
		/// Green, Blue and keys A, B, C, D: A gets Red, B Green, C Blue, then the queue refills and
		/// D gets Red again.
		/// </summary>
		static System.Windows.Media.Color? RequestResourceColor(this GanttView view, object resourceKey) {
			if(view.ResourcePalette == null || !view.ResourcePalette.Colors.Any())
				return null;
			System.Windows.Media.Color color;
			if(view.UsedResourceColors.TryGetValue(resourceKey, out color))
				return color;
			List<System.Windows.Media.Color> colors = view.ResourceColorsRest;
			if(!colors.Any())
				colors.AddRange(view.ResourcePalette.Colors);
			color = colors[0];
			colors.RemoveAt(0);
			view.UsedResourceColors.Add(resourceKey, color);
			return color;
		}
		static void ReturnResourceColor(this GanttView view, object resourceKey) {
			if(view.ResourcePalette == null || resourceKey == null)
				return;
			System.Windows.Media.Color color;
			if(view.UsedResourceColors.TryGetValue(resourceKey, out color)) {
				// The freed color goes to the end of the queue, so any colors already waiting are
				// handed out before it.
				view.ResourceColorsRest.Add(color);
				view.UsedResourceColors.Remove(resourceKey);
			}
		}
	}
}
