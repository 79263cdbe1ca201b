/*
 * Event data that exposes an appointment's view info and the bounds of its cell container to
 * handlers that customize appointment layout, while keeping the layout objects internal.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.PeldaTia {
	public class CustomAppointmentLayoutEventArgs : EventArgs {
		internal CustomAppointmentLayoutEventArgs(AppointmentViewInfo appointmentViewInfo, AppointmentLayoutInfo appointmentLayoutInfo, CellContainerLayoutInfo cellContainerLayoutInfo) {
			AppointmentViewInfo = appointmentViewInfo;
			AppointmentLayoutInfo = appointmentLayoutInfo;
			this.CellContainerLayoutInfo = cellContainerLayoutInfo;
			// Starts true, and the private setter means no shown code changes it after
			// construction.
			ShouldRecalculateLayout = true;
		}
		public AppointmentViewInfo AppointmentViewInfo { get; private set; }
		/// <summary>
		/// Computed on every access from the stored container layout, so handlers always get its
		/// current bounds and no cached copy.
		/// </summary>
		public Rectangle CellContainerBounds { get { return CellContainerLayoutInfo.GetCellContainerBounds(); } }
		internal bool ShouldRecalculateLayout { get; private set; }
		internal CellContainerLayoutInfo CellContainerLayoutInfo { get; private set; }
		internal AppointmentLayoutInfo AppointmentLayoutInfo { get; private set; }
	}
}
