/*
 * Splits appointment drawing between two painters: one for all-day appointments and one for
 * time-cell appointments. Both are required and set once in the constructor. Scrolling draws make
 * two passes, unselected then selected, and each pass delegates to the all-day painter and then to
 * the time-cell painter. The non-scrolling path instead splits the view infos into two collections
 * and hands each collection to its own painter.
 */
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewDispatchAppointmentPainter
	public class DayViewDispatchAppointmentPainter : AppointmentPainter {
		AppointmentPainter timeCellsAppointmentPainter;
		AppointmentPainter allDayAppointmentPainter;
		public DayViewDispatchAppointmentPainter(bool isRightToLeft, AppointmentPainter timeCellsAppointmentPainter, AppointmentPainter allDayAppointmentPainter)
			: base(isRightToLeft) {
			if (timeCellsAppointmentPainter == null)
				Exceptions.ThrowArgumentException("timeCellsAppointmentPainter", timeCellsAppointmentPainter);
			if (allDayAppointmentPainter == null)
				Exceptions.ThrowArgumentException("allDayAppointmentPainter", allDayAppointmentPainter);
			this.timeCellsAppointmentPainter = timeCellsAppointmentPainter;
			this.allDayAppointmentPainter = allDayAppointmentPainter;
			// DPI scaling follows the time-cells painter, so both sub-painters and the dispatcher
			// scale the same way.
			this.ScaleDPI = TimeCellsAppointmentPainter.ScaleDPI;
		}
		internal AppointmentPainter TimeCellsAppointmentPainter { get { return timeCellsAppointmentPainter; } }
		internal AppointmentPainter AllDayAppointmentPainter { get { return allDayAppointmentPainter; } }
		protected internal override void DrawAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			// Unselected appointments are drawn first and selected ones last, so selected
			// appointments end up on top.
			DrawAppointments(cache, viewInfo, ProcessAppointmentType.NotSelected);
			DrawAppointments(cache, viewInfo, ProcessAppointmentType.Selected);
		}
		protected internal override void DrawAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ProcessAppointmentType selection) {
			// In each pass, all-day appointments are drawn before time-cell appointments.
			DrawAllDayAppointments(cache, viewInfo, selection);
			DrawTimeCellAppointments(cache, viewInfo, selection);
		}
		protected internal virtual void DrawAllDayAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ProcessAppointmentType selection) {
			AllDayAppointmentPainter.DrawAppointments(cache, viewInfo, selection);
		}
		protected internal virtual void DrawTimeCellAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ProcessAppointmentType selection) {
			TimeCellsAppointmentPainter.DrawAppointments(cache, viewInfo, selection);
		}
		protected internal override void DrawAppointmentsWithoutScrolling(GraphicsCache cache, AppointmentViewInfoCollection viewInfos, ISupportCustomDraw customDrawProvider) {
			AppointmentViewInfoCollection allDayInfos = FilterAppointments(viewInfos, true);
			AppointmentViewInfoCollection timeCellInfos = FilterAppointments(viewInfos, false);
			// The dispatcher's HTML-text setting is lent to both sub-painters only for this call.
			AllDayAppointmentPainter.SupportHtmlText = SupportHtmlText;
			TimeCellsAppointmentPainter.SupportHtmlText = SupportHtmlText;
			try {
				AllDayAppointmentPainter.DrawAppointmentsWithoutScrolling(cache, allDayInfos, customDrawProvider);
				TimeCellsAppointmentPainter.DrawAppointmentsWithoutScrolling(cache, timeCellInfos, customDrawProvider);
			}
			finally {
				// Cleared in finally so the sub-painters do not keep the setting if drawing
				// throws.
				AllDayAppointmentPainter.SupportHtmlText = null;
				TimeCellsAppointmentPainter.SupportHtmlText = null;
			}
		}
		protected internal virtual AppointmentViewInfoCollection FilterAppointments(AppointmentViewInfoCollection viewInfos, bool allDay) {
			AppointmentViewInfoCollection result = new AppointmentViewInfoCollection();
			int count = viewInfos.Count;
			for (int i = 0; i < count; i++) {
				AppointmentViewInfo viewInfo = viewInfos[i];
				// Order is kept. For example, infos flagged true, false, true give the all-day
				// collection the first and third infos, and give the time-cell collection the
				// second.
				if (viewInfo.LongerThanADay == allDay)
					result.Add(viewInfo);
			}
			return result;
		}
	}
	#endregion
}
