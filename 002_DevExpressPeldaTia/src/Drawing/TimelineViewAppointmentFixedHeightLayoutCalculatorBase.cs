/*
 * Holds the timeline behavior shared by fixed-height appointment layout. It follows the
 * auto-height base step for step: it shifts bounds before a synchronous layout, creates timeline
 * intermediate calculators and view infos, updates every more button, and defers the scroll-bar
 * update until threads finish. It differs in two ways: copying view infos into a container leaves
 * the container's IsCalculated flag alone, and prepared appointments go to calculation without any
 * filtering.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using System.Linq;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Internal;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	public abstract class TimelineViewAppointmentFixedHeightLayoutCalculatorBase : HorizontalAppointmentFixedHeightLayoutCalculator {
		protected TimelineViewAppointmentFixedHeightLayoutCalculatorBase(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
		}
		#region Async layout calculations
		public override void CalculateLayout(AppointmentsLayoutResult result, LayoutContextBase layoutContext, AppointmentBaseCollection editedAppointments, ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
			TimelineViewInfo viewInfo = ViewInfo as TimelineViewInfo;
			// Only synchronous layouts shift old bounds; any other async mode skips straight to
			// the base calculation.
			if(viewInfo != null && viewInfo.UseAsyncMode == SchedulerAsyncMode.Disabled) {
				var timelinesVisibleOnCalculate = cellsInfos.SelectMany(ci => ci.CellsInfoCollection).OfType<IVisuallyContinuousCellsInfo>();
				foreach(var cont in timelinesVisibleOnCalculate) {
					TimelineBase timeline = cont.ScrollContainer as TimelineBase;
					// Timelines with no previous interval are skipped. After shifting,
					// PrevCalculatedBounds takes the current bounds so the next shift is measured
					// from here.
					if(timeline != null && timeline.PrevInterval != null) {
						ViewBaseItemsBoundsShifter boundsShifter = ViewBaseItemsBoundsShifter.CreateShifter(timeline);
						boundsShifter.ShiftAppointmentViewInfoBounds();
						boundsShifter.ShiftMoreButtonsBounds(cont.MoreButtons);
						timeline.PrevCalculatedBounds = timeline.Bounds;
					}
				}
			}
			base.CalculateLayout(result, layoutContext, editedAppointments, cellsInfos);
		}
		#endregion
		#region Virtual methods
		/// <summary>
		/// The timeline intermediate calculator is built from the current scale, the snap-to-cells
		/// mode and the view info's time zone helper.
		/// </summary>
		protected internal override AppointmentIntermediateLayoutCalculatorCore CreateIntermediateLayoutCalculator() {
			return new TimeLineAppointmentIntermediateLayoutCalculator(Scale, AppointmentsSnapToCells, ViewInfo.TimeZoneHelper);
		}
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			return new TimeLineAppointmentViewInfo(appointment, timeZoneHelper);
		}
		/// <summary>
		/// This always returns true, so no more button is skipped based on the view start.
		/// </summary>
		protected internal override bool ShouldUpdateMoreButton(MoreButton moreButton, DateTime viewStart) {
			return true;
		}
		/// <summary>
		/// Each slot becomes MoreButton.Empty, and the array keeps its length.
		/// </summary>
		protected internal override void ClearMoreButtons(IVisuallyContinuousCellsInfo cellsInfo) {
			for(int i = 0; i < cellsInfo.MoreButtons.Length; ++i)
				cellsInfo.MoreButtons[i] = MoreButton.Empty;
		}
		protected override void CopyCalculatedAppointmentViewInfosToCellContainer(AppointmentViewInfoCollection appointmentViewInfos, IVisuallyContinuousCellsInfo cellsInfo) {
			// Clear and AddRange run under one lock on the container's collection, so code locking
			// the same collection never sees a partial list.
			lock(cellsInfo.ScrollContainer.AppointmentViewInfos) {
				cellsInfo.ScrollContainer.AppointmentViewInfos.Clear();
				cellsInfo.ScrollContainer.AppointmentViewInfos.AddRange(appointmentViewInfos);
			}
		}
		protected override void AfterFinalLayoutCalculation(VisuallyContinuousCellsInfoCollection cellsInfos, AppointmentsLayoutResult layoutResult) {
			TimelineViewInfo viewInfo = ViewInfo as TimelineViewInfo;
			if(viewInfo == null)
				return;
			// The scroll bars are updated once all running threads finish, and the base
			// post-processing follows right after.
			viewInfo.View.ThreadManager.WhenAllRunningThreadsFinish(vi => vi.UpdateContainerScrollBars(), viewInfo);
			base.AfterFinalLayoutCalculation(cellsInfos, layoutResult);
		}
		/// <summary>
		/// The prepared collection itself is returned, so every group of prepared appointments is
		/// calculated.
		/// </summary>
		protected override IEnumerable<PreparedAppointments> GetPreparedAppointmentsToCalculation(PreparedAppointmentsCollection preparedAppointments) {
			return preparedAppointments;
		}
		#endregion
	}
}
