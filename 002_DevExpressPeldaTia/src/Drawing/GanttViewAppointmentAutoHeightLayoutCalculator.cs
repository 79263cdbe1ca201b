/*
 * Lays out Gantt appointments on top of the timeline auto-height calculator. Before layout it
 * stores the current mouse position in client coordinates on the control's dependency-creating
 * operation. After the final layout it queues dependency layout to run once the view's running
 * threads have all finished.
 */
using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils;
using System.Windows.Forms;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	#region GanttViewAppointmentAutoHeightLayoutCalculator
	public class GanttViewAppointmentAutoHeightLayoutCalculator : TimelineViewAppointmentAutoHeightLayoutCalculator {
		public GanttViewAppointmentAutoHeightLayoutCalculator(GanttViewInfo viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
		}
		/// <summary>
		/// The mouse position is read here and stored on the operation before base layout starts,
		/// so later work has a fixed snapshot and does not query the mouse again.
		/// </summary>
		public override void CalculateLayout(AppointmentsLayoutResult result, LayoutContextBase layoutContext, AppointmentBaseCollection editedAppointments, ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
			SchedulerViewInfoBase viewInfo = ViewInfo as SchedulerViewInfoBase;
			SchedulerControl control = viewInfo.View.Control;
			// The cast gives null unless the current visual state calculator is a
			// dependency-creating operation, and then the mouse position is left alone.
			AppointmentDependencyCreatingOperation dependenciesLayoutCalculator = control.InnerControl.AppointmentVisualStateCalculator as AppointmentDependencyCreatingOperation;
			if(dependenciesLayoutCalculator != null) {
				// Control.MousePosition is in screen coordinates; PointToClient makes it relative
				// to the scheduler control.
				dependenciesLayoutCalculator.ThreadSafeMousePosition = control.PointToClient(Control.MousePosition);
			}
			base.CalculateLayout(result, layoutContext, editedAppointments, cellsInfos);
		}
		/// <summary>
		/// Base finalization runs first. Dependency layout is deferred until every running thread
		/// has finished, so it sees the completed appointment layout.
		/// </summary>
		protected override void AfterFinalLayoutCalculation(VisuallyContinuousCellsInfoCollection cellsInfos, AppointmentsLayoutResult layoutResult) {
			base.AfterFinalLayoutCalculation(cellsInfos, layoutResult);
			GanttViewInfo viewInfo = ViewInfo as GanttViewInfo;
			if(viewInfo != null) {
				viewInfo.View.ThreadManager.WhenAllRunningThreadsFinish(() => {
					viewInfo.ExecuteDependenciesLayoutCalculator();
				});
			}
		}
		/// <summary>
		/// Every appointment gets a timeline view info, the same type as in the timeline view.
		/// </summary>
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			return new TimeLineAppointmentViewInfo(appointment, timeZoneHelper);
		}
	}
	#endregion
}
