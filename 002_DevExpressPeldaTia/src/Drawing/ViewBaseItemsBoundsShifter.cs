/*
 * Moves the rectangles of already laid-out appointments and more buttons by a fixed delta stored
 * at construction. CreateShifter picks a subclass from the container's runtime type, and each
 * subclass supplies the appointment collection and the delta. ShiftAppointmentViewInfoBounds then
 * moves, for each appointment, its bounds, border rectangles, items, status items (through the
 * abstract hook) and cached skin element bounds. More buttons are moved by a separate call to
 * ShiftMoreButtonsBounds.
 */
#region Using Directives

using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using System.Drawing;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Printing;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region ViewBaseItemsBoundsShifter

	public abstract class ViewBaseItemsBoundsShifter {
		readonly AppointmentViewInfoCollection appointmentViewInfos;
		readonly int shiftDeltaX;
		readonly int shiftDeltaY;

		#region Factory Method

		/// <summary>
		/// Types are tested in this order and the first match wins. Any other container yields
		/// null, which callers must handle.
		/// </summary>
		public static ViewBaseItemsBoundsShifter CreateShifter(SchedulerViewCellContainer viewInfo) {
			DayViewColumn column = viewInfo as DayViewColumn;
			if (column != null)
				return new DayViewAppointmentViewInfoBoundsShifter(column);
			AllDayAreaScrollContainer allDayArea = viewInfo as AllDayAreaScrollContainer;
			if (allDayArea != null)
				return new DayViewAllDayAppointmentViewInfoBoundsShifter(allDayArea);
			MonthSingleWeekViewInfo week = viewInfo as MonthSingleWeekViewInfo;
			if (week != null)
				return new MonthViewAppointmentViewInfoBoundsShifter(week);
			YearHorizontalMonthViewInfo month = viewInfo as YearHorizontalMonthViewInfo;
			if (month != null)
				return new YearViewAppointmentViewInfoBoundsShifter(month);
			TimelineBase timeline = viewInfo as TimelineBase;
			if (timeline != null)
				return new TimelineAppointmentViewInfoBoundsShifter(timeline);
			return null;
		}
		#endregion

		protected ViewBaseItemsBoundsShifter(AppointmentViewInfoCollection appointmentViewInfos, int shiftDeltaX, int shiftDeltaY) {
			this.appointmentViewInfos = appointmentViewInfos;
			this.shiftDeltaX = shiftDeltaX;
			this.shiftDeltaY = shiftDeltaY;
		}
		public void ShiftAppointmentViewInfoBounds() {
			if (shiftDeltaX == 0 && shiftDeltaY == 0)
				return;
			foreach (AppointmentViewInfo aptViewInfo in appointmentViewInfos) {
				ShiftAppointmentBounds(aptViewInfo);
				ShiftBordersBounds(aptViewInfo);
				ShiftItemsBounds(aptViewInfo);
				ShiftCacheElementsBounds(aptViewInfo.CachedSkinElementInfos);
			}
		}
		public void ShiftMoreButtonsBounds(MoreButton[] moreButtons) {
			foreach (MoreButton button in moreButtons) {
				// A button with empty bounds is skipped entirely, content bounds included.
				if (!button.Bounds.IsEmpty) {
					button.Bounds = Shift(button.Bounds);
					button.ContentBounds = Shift(button.ContentBounds);
				}
			}
		}
		/// <summary>
		/// The delta is subtracted: a delta of (0, 20) moves a rectangle at Y 50 to Y 30. Empty
		/// rectangles come back unchanged, so unset bounds stay empty. Because Rectangle is a
		/// struct, only the returned copy is moved.
		/// </summary>
		protected Rectangle Shift(Rectangle rectangle) {
			if (!rectangle.IsEmpty)
				rectangle.Offset(-shiftDeltaX, -shiftDeltaY);
			return rectangle;
		}
		protected abstract void ShiftStatusItemsBounds(AppointmentViewInfo aptViewInfo);
		protected virtual void ShiftAppointmentBounds(AppointmentViewInfo aptViewInfo) {
			aptViewInfo.Bounds = Shift(aptViewInfo.Bounds);
			aptViewInfo.InnerBounds = Shift(aptViewInfo.InnerBounds);
			if (aptViewInfo.HtmlElement != null && aptViewInfo.HtmlElement.ViewInfo.Bounds != Rectangle.Empty)
				aptViewInfo.HtmlElement.ViewInfo.Bounds = Shift(aptViewInfo.HtmlElement.ViewInfo.Bounds);
		}
		/// <summary>
		/// A missing cache, or any missing part of it, is skipped.
		/// </summary>
		void ShiftCacheElementsBounds(AppointmentViewInfoSkinElementInfoCache cachedSkinElementInfos) {
			if (cachedSkinElementInfos == null)
				return;
			if (cachedSkinElementInfos.Content != null)
				cachedSkinElementInfos.Content.Bounds = Shift(cachedSkinElementInfos.Content.Bounds);
			if (cachedSkinElementInfos.LeftBorder != null)
				cachedSkinElementInfos.LeftBorder.Bounds = Shift(cachedSkinElementInfos.LeftBorder.Bounds);
			if (cachedSkinElementInfos.RightBorder != null)
				cachedSkinElementInfos.RightBorder.Bounds = Shift(cachedSkinElementInfos.RightBorder.Bounds);
		}
		void ShiftItemsBounds(AppointmentViewInfo aptViewInfo) {
			foreach (ViewInfoItem item in aptViewInfo.Items)
				item.Bounds = Shift(item.Bounds);
			// Status items are handled by the subclass, after the generic items.
			ShiftStatusItemsBounds(aptViewInfo);
		}
		/// <summary>
		/// A border whose Y is int.MaxValue or int.MinValue is left as it is, keeping that exact
		/// value instead of being offset.
		/// </summary>
		void ShiftBordersBounds(AppointmentViewInfo aptViewInfo) {
			if (aptViewInfo.LeftBorderBounds.Y != int.MaxValue)
				if (aptViewInfo.LeftBorderBounds.Y != int.MinValue)
					aptViewInfo.LeftBorderBounds = Shift(aptViewInfo.LeftBorderBounds);
			if (aptViewInfo.TopBorderBounds.Y != int.MaxValue)
				if (aptViewInfo.TopBorderBounds.Y != int.MinValue)
					aptViewInfo.TopBorderBounds = Shift(aptViewInfo.TopBorderBounds);
			if (aptViewInfo.RightBorderBounds.Y != int.MaxValue)
				if (aptViewInfo.RightBorderBounds.Y != int.MinValue)
					aptViewInfo.RightBorderBounds = Shift(aptViewInfo.RightBorderBounds);
			if (aptViewInfo.BottomBorderBounds.Y != int.MaxValue)
				if (aptViewInfo.BottomBorderBounds.Y != int.MinValue)
					aptViewInfo.BottomBorderBounds = Shift(aptViewInfo.BottomBorderBounds);
		}
	}
	#endregion
}
