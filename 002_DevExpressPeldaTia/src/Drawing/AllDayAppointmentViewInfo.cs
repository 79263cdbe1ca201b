/*
 * Maps an all-day appointment's layout bounds to screen bounds by undoing the scroll container's
 * vertical offset and its per-pixel horizontal scroll.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region
	using System.Drawing;
	#endregion
	public class AllDayAppointmentViewInfo : HorizontalAppointmentViewInfo {
		public AllDayAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneEngine)
			: base(appointment, timeZoneEngine) {
		}
		public override Rectangle ConvertToVisualBounds (Rectangle bounds) {
			int offset = 0;
			int hOffset = 0;
			int top = bounds.Top;
			int bottom = bounds.Bottom;
			if (ScrollContainer != null) {
				offset = ScrollContainer.CalculateScrollOffset();
				DevExpress.PeldaTia.Drawing.Internal.IPerPixelScrollInfo si = ScrollContainer.ScrollInfo;
				hOffset = si != null ? -si.GetOffsetPoint().X : 0;
			}
			// Example: offset 40 and scroll point X 15 move left 100, top 200 to 115, 160; with no
			// container the bounds come back unchanged.
			return Rectangle.FromLTRB(bounds.Left - hOffset, top - offset, bounds.Right - hOffset, bottom - offset);
		}
	}
}
