// Stands in for DevExpress.Utils.Extensions (DevExpress.Utils assembly): extension helpers on
// BCL types that part 002 calls (rectangle offsets and mirroring, dictionary get-or-add, ForEach, Yield).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils.Extensions {
	public static class RectangleExtensions {
		public static Rectangle WithOffset(this Rectangle bounds, int dx, int dy) {
			bounds.Offset(dx, dy);
			return bounds;
		}
		public static Point WithOffset(this Point point, Point offset) {
			return new Point(point.X + offset.X, point.Y + offset.Y);
		}
		public static Rectangle WithHeight(this Rectangle bounds, int height) {
			return new Rectangle(bounds.X, bounds.Y, bounds.Width, height);
		}
		public static Rectangle WithWidth(this Rectangle bounds, int width) {
			return new Rectangle(bounds.X, bounds.Y, width, bounds.Height);
		}
		/// <summary>The rectangle mirrored left to right inside the container's bounds.</summary>
		public static Rectangle GetRTLRect(this Rectangle bounds, Rectangle container) {
			return new Rectangle(container.Left + container.Right - bounds.Right, bounds.Y, bounds.Width, bounds.Height);
		}
	}
	public static class CollectionExtensions {
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
			foreach (T item in source)
				action(item);
		}
		public static IEnumerable<T> Yield<T>(this T item) {
			yield return item;
		}
		public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> create) {
			TValue value;
			if (!dictionary.TryGetValue(key, out value)) {
				value = create();
				dictionary.Add(key, value);
			}
			return value;
		}
		public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value) {
			return dictionary.GetOrAdd(key, () => value);
		}
	}
}
