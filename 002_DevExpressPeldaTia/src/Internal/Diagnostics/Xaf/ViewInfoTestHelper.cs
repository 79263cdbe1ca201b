/*
 * Test helpers that read appointment layout from a scheduler view. When the view lays out
 * appointments asynchronously, they first wait for the view's worker threads and only then copy
 * the appointment view infos.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using System.Drawing;

namespace DevExpress.PeldaTia.Internal.Diagnostics.Xaf {
	public static class ViewInfoTestHelper {
		public static AppointmentViewInfoCollection ObtainAppointmentViewInfos(SchedulerViewBase view) {
			if (view == null)
				return null;
			SchedulerViewInfoBase viewInfo = view.ViewInfo;
			ISupportAppointmentsBase supportAppointments = viewInfo;
			if (supportAppointments.UseAsyncMode != SchedulerAsyncMode.Sync)
				view.ThreadManager.WaitForAllThreads();
			return viewInfo.CopyAllAppointmentViewInfos();
		}
		/// <summary>
		/// A day view reports the in-place editor rectangle for the appointment; every other view
		/// reports the view info's own Bounds.
		/// </summary>
		public static Rectangle GetAppointmentViewInfoBounds(SchedulerViewInfoBase viewInfo, AppointmentViewInfo appointmentViewInfo) {
			DayViewInfo dayViewInfo = viewInfo as DayViewInfo;
			if (dayViewInfo != null) {
				return dayViewInfo.GetInplaceEditorBounds(appointmentViewInfo, false);
			}
			return appointmentViewInfo.Bounds;
		}
	}
}
