/*
 * Shifts a timeline's appointment view infos by how far the timeline moved since its previous
 * layout. The horizontal shift is the change of interval start converted to cells; the vertical
 * shift is the change of the top edge. Status items and their foreground view infos move with each
 * appointment.
 */
using System;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineAppointmentViewInfoBoundsShifter
	public class TimelineAppointmentViewInfoBoundsShifter : ViewBaseItemsBoundsShifter {
		static int CalcScrollDelta(TimelineBase tl) {
			if (tl.PrevInterval == null)
				return 0;
			TimeSpan deltaInterval = tl.Interval.Start - tl.PrevInterval.Start;
			TimelineViewInfo viewInfo = (TimelineViewInfo)tl.TimelineSupport;
			if (viewInfo.Scales == null)
				return 0;
			TimeSpan scaleWeight = viewInfo.BaseScale.SortingWeight;
			// Integer tick division truncates partial cells toward zero. For example, a 3-day move
			// with a 1-day base scale and 50-pixel cells gives 150.
			int deltaCells = (int)(deltaInterval.Ticks / scaleWeight.Ticks);
			return tl.Cells[0].Bounds.Width * deltaCells;
		}
		static int CalcScrollDeltaY(TimelineBase tl) {
			if (tl.PrevCalculatedBounds.IsEmpty)
				return 0;
			return tl.PrevCalculatedBounds.Top - tl.Bounds.Top;
		}
		public TimelineAppointmentViewInfoBoundsShifter(TimelineBase timeLine) : base(timeLine.AppointmentViewInfos, CalcScrollDelta(timeLine), CalcScrollDeltaY(timeLine)) {
		}
		protected override void ShiftStatusItemsBounds(AppointmentViewInfo aptViewInfo) {
			foreach(AppointmentViewInfoStatusItem viewInfoItem in aptViewInfo.StatusItems) {
				viewInfoItem.Bounds = Shift(viewInfoItem.Bounds);
				viewInfoItem.ForegroundViewInfo.Bounds = Shift(viewInfoItem.ForegroundViewInfo.Bounds);
			}
		}
	}
	#endregion
}
