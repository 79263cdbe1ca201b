namespace DevExpress.PeldaTia.Native {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using DevExpress.Utils.Drawing;
	using DevExpress.Utils.DirectXPaint;
	using DevExpress.PeldaTia;
	using DevExpress.PeldaTia.Drawing;

	#region SchedulerControlBitmapInfo
	/// <summary>A picture of the control: a GDI bitmap, or under DirectX paint its render bitmap.</summary>
	public class SchedulerControlBitmapInfo : IDisposable {
		public Bitmap Bitmap { get; set; }
		public ID2D1Bitmap RenderBitmap { get; set; }
		public Size Size { get; set; }
		public void Dispose() {
			if (Bitmap != null)
				Bitmap.Dispose();
			Bitmap = null;
		}
	}
	#endregion
	#region SchedulerAnimationInfo
	/// <summary>
	/// The state of the control at one moment, as the animation effect calculators compare it: the
	/// view shown, its grouping, its first visible date and resource, the area of its cells, and a
	/// picture of it.
	/// </summary>
	public class SchedulerAnimationInfo {
		public SchedulerAnimationInfo(SchedulerViewBase view, SchedulerControlBitmapInfo bitmapInfo) {
			ViewType = view.Type;
			GroupType = view.Control.GroupType;
			TimeIntervalCollection intervals = view.GetVisibleIntervals();
			Start = intervals.Count > 0 ? intervals[0].Start : view.Control.Start;
			FirstVisibleResourceIndex = view.ActualFirstVisibleResourceIndex;
			Rectangle cells = Rectangle.Empty;
			foreach (SchedulerViewCellContainer container in view.ViewInfo.CellContainers) {
				cells = cells.IsEmpty ? container.Bounds : Rectangle.Union(cells, container.Bounds);
				foreach (SchedulerViewCellBase cell in container.Cells)
					if (!CellBoundsByStart.ContainsKey(cell.Interval.Start))
						CellBoundsByStart.Add(cell.Interval.Start, cell.Bounds);
			}
			CellsBounds = cells;
			ViewBounds = view.ViewInfo.Bounds;
			BitmapInfo = bitmapInfo;
		}
		public SchedulerViewType ViewType { get; private set; }
		public SchedulerGroupType GroupType { get; private set; }
		public DateTime Start { get; private set; }
		/// <summary>Where the view's cells are, by the time each starts (the first resource's).</summary>
		public Dictionary<DateTime, Rectangle> CellBoundsByStart { get; } = new Dictionary<DateTime, Rectangle>();
		public int FirstVisibleResourceIndex { get; private set; }
		/// <summary>The area the view's cells take, where date changes scroll.</summary>
		public Rectangle CellsBounds { get; private set; }
		/// <summary>The area of the whole view: its headers too.</summary>
		public Rectangle ViewBounds { get; private set; }
		public SchedulerControlBitmapInfo BitmapInfo { get; private set; }
	}
	#endregion
	#region MonthViewAnimationInfo
	public class MonthViewAnimationInfo : SchedulerAnimationInfo {
		public MonthViewAnimationInfo(MonthView view, SchedulerControlBitmapInfo bitmapInfo) : base(view, bitmapInfo) {
			WeekCount = view.WeekCount;
			CompressWeekend = view.CompressWeekend;
		}
		public int WeekCount { get; private set; }
		public bool CompressWeekend { get; private set; }
	}
	#endregion
	#region TimelineViewAnimationInfo
	public class TimelineViewAnimationInfo : SchedulerAnimationInfo {
		public TimelineViewAnimationInfo(TimelineView view, SchedulerControlBitmapInfo bitmapInfo) : base(view, bitmapInfo) {
		}
	}
	#endregion
	#region AnimationDrawHelper
	public static class AnimationDrawHelper {
		/// <summary>Draws the bounds region of the picture at (left, top), its opacity scaled by alpha (0: not seen, 1: opaque).</summary>
		public static void DrawImageWithTransparency(GraphicsCache cache, SchedulerControlBitmapInfo bitmapInfo, float alpha, int left, int top, Rectangle bounds, SchedulerControl control) {
			ColorMatrix matrix = new ColorMatrix { Matrix33 = alpha };
			Rectangle destination = new Rectangle(left, top, bounds.Width, bounds.Height);
			if (control.UseDirectXPaintCore) {
				control.DrawWicBitmap(bitmapInfo.RenderBitmap, destination, bounds, matrix);
				return;
			}
			using (ImageAttributes attributes = new ImageAttributes()) {
				attributes.SetColorMatrix(matrix);
				cache.Graphics.DrawImage(bitmapInfo.Bitmap, destination, bounds.X, bounds.Y, bounds.Width, bounds.Height, GraphicsUnit.Pixel, attributes);
			}
		}
	}
	#endregion
	#region SlottedHorizontalScrollEffect
	/// <summary>
	/// Scrolls the pictures sideways within each slot: the previous one moves out while the current
	/// one comes in by ScrollDelta; a negative ScrollDelta brings it in from the right.
	/// </summary>
	public class SlottedHorizontalScrollEffect : SchedulerAnimationEffect {
		readonly List<Rectangle> slotsBounds = new List<Rectangle>();
		public SlottedHorizontalScrollEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo)
			: base(control, prevAnimationInfo, currentAnimationInfo) {
		}
		protected List<Rectangle> SlotsBounds { get { return slotsBounds; } }
		public int ScrollDelta { get; set; }
		public override void OnPaint(GraphicsCache cache, float t) {
			int deltaX = Math.Abs(ScrollDelta);
			// Eases out as the vertical scroll does: 2d·t − d·t², reaching d at t = 1.
			int newWidth = (int)Math.Round(2 * deltaX * t - deltaX * t * t);
			DrawImage(cache, PrevAnimationInfo.BitmapInfo);
			foreach (Rectangle slot in slotsBounds) {
				Rectangle prevImageBounds = slot;
				prevImageBounds.Width -= newWidth;
				Rectangle imageBounds = slot;
				imageBounds.Width = newWidth;
				if (ScrollDelta < 0) {
					prevImageBounds.X += newWidth;
					DrawImage(cache, PrevAnimationInfo.BitmapInfo, slot.Left, slot.Top, prevImageBounds);
					imageBounds.X = slot.Right - deltaX;
					DrawImage(cache, CurrentAnimationInfo.BitmapInfo, slot.Right - newWidth, slot.Top, imageBounds);
				}
				else {
					DrawImage(cache, PrevAnimationInfo.BitmapInfo, slot.Left + newWidth, slot.Top, prevImageBounds);
					imageBounds.X = slot.Left + deltaX - newWidth;
					DrawImage(cache, CurrentAnimationInfo.BitmapInfo, slot.Left, slot.Top, imageBounds);
				}
			}
		}
	}
	#endregion
	#region AnimationEffectCalculator
	/// <summary>Says whether a change from one state of the control to another is animated, and by which effect.</summary>
	public abstract class AnimationEffectCalculator {
		public abstract bool CanCalculate(SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo);
		/// <summary>The effect of the change; null: it is not animated.</summary>
		public abstract AnimationEffect CalculateEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo);
		/// <summary>
		/// How far a change of date scrolls the area of the given length: by the distance from the
		/// earlier view's first cell to its cell of the later first date while that is in view, else
		/// by the whole area; negative to later dates (they come in from the right or the bottom).
		/// For example, a week later in a view whose week rows are 100 pixels high: -100.
		/// </summary>
		protected static int CalcScrollDelta(SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo, int length, bool vertical) {
			bool forward = currentAnimationInfo.Start > prevAnimationInfo.Start;
			SchedulerAnimationInfo earlier = forward ? prevAnimationInfo : currentAnimationInfo;
			DateTime laterStart = forward ? currentAnimationInfo.Start : prevAnimationInfo.Start;
			Rectangle cell;
			int delta = 0;
			if (earlier.CellBoundsByStart.TryGetValue(laterStart, out cell))
				delta = vertical ? cell.Top - earlier.CellsBounds.Top : cell.Left - earlier.CellsBounds.Left;
			if (delta <= 0 || delta > length)
				delta = length;
			return forward ? -delta : delta;
		}
	}
	#endregion
	#region AnimationEffectSimpleFadeEffectCalculatorBase
	/// <summary>The changes it takes fade from the previous picture to the current one.</summary>
	public abstract class AnimationEffectSimpleFadeEffectCalculatorBase : AnimationEffectCalculator {
		public override AnimationEffect CalculateEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			return new FadeEffect(control, prevAnimationInfo, currentAnimationInfo);
		}
	}
	#endregion
	#region AnimationEffectWeekViewCalculator
	/// <summary>Week-to-week changes of date scroll the weeks up (to later dates) or down over the cells, by the weeks moved.</summary>
	public class AnimationEffectWeekViewCalculator : AnimationEffectCalculator {
		public override bool CanCalculate(SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			return prevAnimationInfo.ViewType == currentAnimationInfo.ViewType && currentAnimationInfo.ViewType == SchedulerViewType.Week;
		}
		public override AnimationEffect CalculateEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			if (prevAnimationInfo.Start == currentAnimationInfo.Start || currentAnimationInfo.CellsBounds.IsEmpty)
				return null;
			VerticalScrollEffect effect = new VerticalScrollEffect(control, prevAnimationInfo, currentAnimationInfo);
			effect.ScrollBounds = currentAnimationInfo.CellsBounds;
			effect.ScrollDelta = CalcScrollDelta(prevAnimationInfo, currentAnimationInfo, currentAnimationInfo.CellsBounds.Height, true);
			return effect;
		}
	}
	#endregion
	#region AnimationEffectTimelineCalculator
	/// <summary>
	/// Timeline changes of date scroll the cells and the scale headers over them sideways (later
	/// dates come in from the right); a change of the first visible resource scrolls the cells and
	/// the resource headers beside them up or down.
	/// </summary>
	public class AnimationEffectTimelineCalculator : AnimationEffectCalculator {
		public override bool CanCalculate(SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			return prevAnimationInfo.ViewType == currentAnimationInfo.ViewType && currentAnimationInfo.ViewType == SchedulerViewType.Timeline;
		}
		public override AnimationEffect CalculateEffect(SchedulerControl control, SchedulerAnimationInfo prevAnimationInfo, SchedulerAnimationInfo currentAnimationInfo) {
			TimelineViewAnimationInfo previousInfo = (TimelineViewAnimationInfo)prevAnimationInfo;
			TimelineViewAnimationInfo currentInfo = (TimelineViewAnimationInfo)currentAnimationInfo;
			if (currentInfo.CellsBounds.IsEmpty)
				return null;
			if (previousInfo.FirstVisibleResourceIndex != currentInfo.FirstVisibleResourceIndex)
				return CalculateVisibleResourceIndexChangeAnimationEffect(control, previousInfo, currentInfo, Math.Sign(currentInfo.FirstVisibleResourceIndex - previousInfo.FirstVisibleResourceIndex));
			if (previousInfo.Start == currentInfo.Start)
				return null;
			HorizontalScrollEffect effect = new HorizontalScrollEffect(control, previousInfo, currentInfo);
			effect.ScrollBounds = Rectangle.FromLTRB(currentInfo.CellsBounds.Left, currentInfo.ViewBounds.Top, currentInfo.CellsBounds.Right, currentInfo.CellsBounds.Bottom);
			effect.ScrollDelta = CalcScrollDelta(previousInfo, currentInfo, currentInfo.CellsBounds.Width, false);
			return effect;
		}
		/// <summary>Later resources (direction 1) come in from the bottom.</summary>
		protected virtual AnimationEffect CalculateVisibleResourceIndexChangeAnimationEffect(SchedulerControl control, TimelineViewAnimationInfo previousInfo, TimelineViewAnimationInfo currentInfo, int direction) {
			VerticalScrollEffect effect = new VerticalScrollEffect(control, previousInfo, currentInfo);
			effect.ScrollBounds = Rectangle.FromLTRB(currentInfo.ViewBounds.Left, currentInfo.CellsBounds.Top, currentInfo.CellsBounds.Right, currentInfo.CellsBounds.Bottom);
			effect.ScrollDelta = -direction * currentInfo.CellsBounds.Height;
			return effect;
		}
	}
	#endregion
}
