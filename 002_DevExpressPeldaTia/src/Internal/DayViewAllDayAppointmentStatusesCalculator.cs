/*
 * Builds status-line view infos for all-day appointments, one per appointment and day-view column
 * pair where the appointment's resource and visible time overlap the column. Statuses are built
 * only when the view is null or its status display type is StatusLine; otherwise the result is
 * empty. Each status rectangle is the column's status line bounds scaled vertically to the
 * overlapping time.
 */
using System;
using System.Drawing;

namespace DevExpress.PeldaTia.Internal {
	#region DayViewAllDayAppointmentStatusesCalculator
	public class DayViewAllDayAppointmentStatusesCalculator {
		public DayViewAllDayAppointmentStatusesCalculator(DevExpress.PeldaTia.Drawing.DayViewInfo viewInfo) {
			ViewInfo = viewInfo;
		}
		DevExpress.PeldaTia.Drawing.DayViewInfo ViewInfo { get; }
		public DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfoCollection CreateAllDayAppointmentStatuses(DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection aptViewInfos, DevExpress.PeldaTia.Drawing.SchedulerViewCellContainerCollection cellConteiners) {
			DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfoCollection aptStatusInfos = new DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfoCollection();
			if (ViewInfo.View == null || ViewInfo.View.StatusDisplayType == SchedulerViewStatusDisplayType.StatusLine)
				for (int i = 0; i < cellConteiners.Count; i++)
					aptStatusInfos.AddRange(CreateLongAppointmentStatuses(aptViewInfos, (DevExpress.PeldaTia.Drawing.DayViewColumn)cellConteiners[i]));
			return aptStatusInfos;
		}
		DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfoCollection CreateLongAppointmentStatuses(DevExpress.PeldaTia.Drawing.AppointmentViewInfoCollection aptViewInfos, DevExpress.PeldaTia.Drawing.DayViewColumn column) {
			DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfoCollection viewInfos = new DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfoCollection();
			for (int i = 0; i < aptViewInfos.Count; i++) {
				DevExpress.PeldaTia.Drawing.AppointmentViewInfo aptViewInfo = aptViewInfos[i];
				// View infos without an appointment, or whose resource ids do not match the
				// column's resource id, are skipped.
				if (aptViewInfo.Appointment == null || !Implementations.ResourceBase.InternalMatchIdToResourceIdCollection(aptViewInfo.Appointment.ResourceIds, column.Resource.Id))
					continue;
				DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfo statusInfo = CreateAllDayAppointmentStatusViewInfo(aptViewInfo, column);
				if (statusInfo != null)
					viewInfos.Add(statusInfo);
			}
			return viewInfos;
		}
		DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfo CreateAllDayAppointmentStatusViewInfo(DevExpress.PeldaTia.Drawing.AppointmentViewInfo appointmentViewInfo, DevExpress.PeldaTia.Drawing.DayViewColumn column) {
			TimeInterval interval = TimeInterval.Intersect(column.VisibleInterval, appointmentViewInfo.AppointmentInterval);
			// A zero-length overlap yields null, which the caller skips.
			if (interval.Duration == TimeSpan.Zero)
				return null;
			DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfo res = new DevExpress.PeldaTia.Drawing.AppointmentStatusViewInfo(appointmentViewInfo.Status, appointmentViewInfo.Appearance.BorderColor);
			res.HasLeftBorder = false;
			res.HasTopBorder = false;
			// The top border is dropped when the appointment began before the column's visible
			// start, and the bottom border when it ends after the visible end; the left border is
			// always off.
			res.HasTopBorder = appointmentViewInfo.AppointmentInterval.Start < column.VisibleInterval.Start ? false : true;
			res.HasBottomBorder = appointmentViewInfo.AppointmentInterval.End > column.VisibleInterval.End ? false : true;
			Rectangle bounds = DevExpress.PeldaTia.Drawing.AppointmentTimeScaleHelper.ScaleRectangleVertically(column.StatusLineBounds, column.VisibleInterval, interval);
			// The scaled rectangle is narrowed by one pixel on each side.
			bounds.Inflate(-1, 0);
			res.Bounds = bounds;
			return res;
		}		
	}
	#endregion
}
