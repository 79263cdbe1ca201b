/*
 * Covers two parts of timeline appointment layout. The auto-height cells helper builds the layer
 * info for a resource's continuous cells from a minimum height and a bottom padding, and it picks
 * a collapsed variant for resources that are not expanded. TimeLineAppointmentViewInfo treats
 * every appointment as longer than a day and keeps its percent-complete bounds and color in
 * fields. It converts layout bounds to visual bounds by subtracting the scroll container's
 * offsets.
 */
#region Using Directives

using System.Drawing;
using DevExpress.PeldaTia.Drawing.Internal.Layout;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineAppointmentLayoutAutoHeightCellsHelper
	public class TimelineAppointmentLayoutAutoHeightCellsHelper : HorizontalAppointmentLayoutAutoHeightCellsHelper {
		public TimelineAppointmentLayoutAutoHeightCellsHelper(HorizontalAppointmentLayoutCalculator layoutCalculator)
			: base(layoutCalculator) {
		}
		protected internal override CellsLayerInfo CreateLayerInfo(VisuallyContinuousCellsInfo cells) {
			TimelineViewInfo viewInfo=(TimelineViewInfo)LayoutCalculator.ViewInfo;
			// A MinHeight of 0 counts as unset and falls back to the more-button height, so a row
			// can hold at least that button.
			int min = viewInfo.View.CellsAutoHeightOptions.MinHeight;
			if (min == 0)
				min = LayoutCalculator.MoreButtonSize.Height;
			// The padding sums the appointment painter's bottom padding and the vertical header
			// overlap. For example, 2 and 1 give 3.
			int bottomPadding = LayoutCalculator.Painter.BottomPadding + viewInfo.Painter.VerticalHeaderPainter.VerticalOverlap;
			// The cast requires the resource to implement IInternalResource. Collapsed resources
			// get the collapsed layer info with the same height and padding.
			if (!((IInternalResource)cells.Resource).IsExpanded)
				return new CollapsedCellsLayerInfo(min, bottomPadding, cells);
			return new CellsLayerInfo(min, bottomPadding, cells);
		}
	}
	#endregion
	#region TimeLineAppointmentViewInfo
	public class TimeLineAppointmentViewInfo : HorizontalAppointmentViewInfo {
		Rectangle progressBounds;
		Color progressColor;
		public TimeLineAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneEngine)
			: base(appointment, timeZoneEngine) {
		}
		/// <summary>
		/// These are fixed answers: timeline appointments are always treated as multi-day, whatever
		/// their real span.
		/// </summary>
		protected internal override bool SameDay { get { return false; } }
		protected internal override bool LongerThanADay { get { return true; } }
		protected internal override Rectangle PercentCompleteBounds { get { return progressBounds; } set { progressBounds = value; } }
		protected internal override Color PercentCompleteColor { get { return progressColor; } set { progressColor = value; } }
		public override Rectangle ConvertToVisualBounds(Rectangle bounds) {
			int offset = 0;
			int pixelScrollOffset = 0;
			int top = bounds.Top;
			int bottom = bounds.Bottom;
			// Without a scroll container, both offsets stay 0 and the vertical bounds pass through
			// unchanged.
			if (ScrollContainer != null) {
				offset = ScrollContainer.CalculateScrollOffset();
				// The pixel offset is the negated Y of the scroll point, and both offsets are
				// subtracted below.
				pixelScrollOffset = ScrollContainer.ScrollInfo == null ? 0 : -ScrollContainer.ScrollInfo.GetOffsetPoint().Y;
				// In relative layout the bounds are relative to the container, so its Y is added
				// first. Example: top 10, container Y 100, offset 20 and point Y 5 give a pixel
				// offset of -5 and a visual top of 10+100-20+5 = 95.
				if (ScrollContainer.AppointmentLayoutMode == AppointmentLayoutMode.Relative) {
					top += ScrollContainer.Bounds.Y;
					bottom += ScrollContainer.Bounds.Y;
				}
			}
			return Rectangle.FromLTRB(bounds.Left, top - offset - pixelScrollOffset, bounds.Right, bottom - offset - pixelScrollOffset);
		}
	}
	#endregion
}
