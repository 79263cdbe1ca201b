/*
 * Lays out Gantt appointments on top of the timeline fixed-height calculator, with the same steps
 * as the auto-height variant. Before layout it stores the mouse position in client coordinates on
 * the dependency-creating operation, if that operation is active. After final layout it queues
 * dependency layout until the view's running threads finish.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	#region GanttViewAppointmentFixedHeightLayoutCalculator
	public class GanttViewAppointmentFixedHeightLayoutCalculator : TimelineViewAppointmentFixedHeightLayoutCalculator {
		public GanttViewAppointmentFixedHeightLayoutCalculator(GanttViewInfo viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
		}
		/// <summary>
		/// The mouse position is captured once, before base layout, so the stored value stays fixed
		/// for the whole pass.
		/// </summary>
		public override void CalculateLayout(AppointmentsLayoutResult result, LayoutContextBase layoutContext, AppointmentBaseCollection editedAppointments, ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
			SchedulerViewInfoBase viewInfo = ViewInfo as SchedulerViewInfoBase;
			SchedulerControl control = viewInfo.View.Control;
			// When the visual state calculator is not a dependency-creating operation, the cast
			// gives null and no position is stored.
			AppointmentDependencyCreatingOperation dependenciesLayoutCalculator = control.InnerControl.AppointmentVisualStateCalculator as AppointmentDependencyCreatingOperation;
			if(dependenciesLayoutCalculator != null) {
				dependenciesLayoutCalculator.ThreadSafeMousePosition = control.PointToClient(Control.MousePosition);
			}
			base.CalculateLayout(result, layoutContext, editedAppointments, cellsInfos);
		}
		/// <summary>
		/// Base finalization runs first. Dependency layout waits until all running threads finish,
		/// so it reads the finished appointment positions.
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
		/// Appointments get timeline view infos, as in the timeline view.
		/// </summary>
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			return new TimeLineAppointmentViewInfo(appointment, timeZoneHelper);
		}
	}
	#endregion
}
