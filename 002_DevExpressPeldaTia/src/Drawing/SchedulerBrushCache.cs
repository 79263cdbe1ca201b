/*
 * Caches status brushes keyed by color and status type, creating each one through
 * SchedulerBrushHelper on first request. The cache owns the brushes and disposes them all in
 * Dispose. Texture brushes are shifted by a shared offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerBrushCache
	public class SchedulerBrushCache : IDisposable {
		#region Nested classes
		/// <summary>
		/// Equality compares color and status type, and the hash is computed once in the
		/// constructor, so neither may change afterwards.
		/// </summary>
		class SchedulerBrushKey {
			public SchedulerBrushKey(Color color, AppointmentStatusType type) {
				Color = color;
				Type = type;
				hashCode = HashCodeHelper.CalculateGeneric(Color, Type);
			}

			Color Color { get; set; }
			AppointmentStatusType Type { get; set; }

			public override bool Equals(object obj) {
				SchedulerBrushKey key = obj as SchedulerBrushKey;
				if (key == null) return false;
				return key.Color == Color && key.Type == Type;
			}

			public override int GetHashCode() {
				return hashCode;
			}

			readonly int hashCode;
		}
		#endregion
		readonly Dictionary<SchedulerBrushKey, Brush> cache;
		Point brushOffset;
		public SchedulerBrushCache() {
			cache = new Dictionary<SchedulerBrushKey, Brush>();
			this.brushOffset = Point.Empty;
		}
		public void Dispose() {
			Dispose(true);
		}
		/// <summary>
		/// Callers must not use returned brushes after disposal; clearing the dictionary makes a
		/// repeated call do nothing.
		/// </summary>
		protected virtual void Dispose(bool isDisposing) {
			if (isDisposing) {
				foreach (var pair in cache)
					pair.Value.Dispose();
				cache.Clear();
			}
		}
		void CacheBrush(SchedulerBrushKey key, Brush brush) {
			TextureBrush texturedBrush = brush as TextureBrush;
			// The offset is applied at caching time; a later SetBrushOffset moves the cached brushes.
			if (texturedBrush != null)
				texturedBrush.TranslateTransform(brushOffset.X, brushOffset.Y);
			cache.Add(key, brush);
		}
		public Brush GetBrush(Color color, AppointmentStatusType type) {
			SchedulerBrushKey key = new SchedulerBrushKey(color, type);
			if (cache.ContainsKey(key))
				return cache[key];
			Brush brush = SchedulerBrushHelper.GetCellBrushByStatusType(type, color);
			CacheBrush(key, brush);
			return brush;
		}
		public Brush GetTimelineBrush(AppointmentStatusType type) {
			// Timeline brushes share the dictionary under Color.Empty, so GetBrush(Color.Empty,
			// type) gets the same entry.
			SchedulerBrushKey key = new SchedulerBrushKey(Color.Empty, type);
			if (cache.ContainsKey(key))
				return cache[key];
			Brush brush = SchedulerBrushHelper.GetTimelineBrushByStatusType(type);
			CacheBrush(key, brush);
			return brush;
		}
		public void SetBrushOffset(Point brushOffset) {
			this.brushOffset = brushOffset;
			foreach (Brush brush in cache.Values) {
				TextureBrush texturedBrush = brush as TextureBrush;
				if (texturedBrush == null)
					continue;
				// Resetting first makes the offset absolute, not cumulative: setting (3,4) and
				// then (5,0) leaves each texture brush translated by (5,0).
				texturedBrush.ResetTransform();
				texturedBrush.TranslateTransform(brushOffset.X, brushOffset.Y);
			}
		}
	}
	#endregion
}
