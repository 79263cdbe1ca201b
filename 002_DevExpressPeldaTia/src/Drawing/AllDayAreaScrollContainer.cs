/*
 * Acts as the scroll container for the all-day area of a day view. It takes its per-pixel scroll
 * info from the view, creates no cells, steps the scroll bar by a capped increment and builds the
 * rectangle that appointments are clipped to.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region
	using System;
	using System.Drawing;
	using DevExpress.Utils;
	using DevExpress.Utils.Drawing;
	using DevExpress.DalratraEditors;
	using DevExpress.PeldaTia.Drawing.Internal;
	using DevExpress.PeldaTia.Internal;
	#endregion
	#region AllDayAreaScrollContainer
	public class AllDayAreaScrollContainer : SchedulerViewCellContainer {
		/// <summary>
		/// Shared instance built with no view, so its ScrollInfo is null.
		/// </summary>
		static readonly AllDayAreaScrollContainer empty = new AllDayAreaScrollContainer(null);
		public static AllDayAreaScrollContainer Empty { get { return empty; } }
		public AllDayAreaScrollContainer(DayViewInfo viewInfo)
			: base(null) {
			Resource = ResourceAllDay.Resource;
			Initialize(viewInfo);
		}
		void Initialize(DayViewInfo viewInfo) {
			this.ScrollInfo = viewInfo != null ? viewInfo.PerPixelScrollInfo : null;
		}
		protected internal override SchedulerViewCellBase CreateCellInstance() {
			return null;
		}
		protected override void DisposeCells() {
		}
		internal void OnScroll(int increment) {
			ScrollBarBase scrollBar = ScrollController.ScrollBar;
			if (scrollBar == null)
				return;
			// Caps the value at Maximum - LargeChange + 1, the last value the scroll bar can
			// reach: Maximum 100, LargeChange 10 and Value 85 plus 10 give 91.
			int value = Math.Min(scrollBar.Value + increment, scrollBar.Maximum - scrollBar.LargeChange + 1);
			ScrollController.SetScrollPosition(value);
		}
		protected internal override Rectangle GetAppointmentClipBounds(int scrollOffset) {
			Rectangle rect;
			// The clip stays open on one side, to int.MinValue in right-to-left layout and to
			// int.MaxValue otherwise. It then grows upward by ScrollAreaTopExtensionSize, moves by
			// scrollOffset and, in Relative layout, moves up by ContentBounds.Y.
			if (IsRightToLeft)
				rect = Rectangle.FromLTRB(int.MinValue, ClipBounds.Top, ClipBounds.Right, ClipBounds.Bottom);
			else
				rect = new Rectangle(ClipBounds.X, ClipBounds.Y, int.MaxValue - ClipBounds.X, ClipBounds.Height);
			Rectangle res = ScrollAreaTopExtensionSize == 0 ? rect : new Rectangle(rect.X, rect.Y - ScrollAreaTopExtensionSize, rect.Width, rect.Height + ScrollAreaTopExtensionSize);
			res.Offset(0, scrollOffset);
			if(AppointmentLayoutMode == Drawing.AppointmentLayoutMode.Relative){
				res.Offset(0, -ContentBounds.Y);
			}
			return res;
		}
	}
	#endregion
}
