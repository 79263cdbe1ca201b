/*
 * Holds the timeline behavior shared by auto-height appointment layout. Before a synchronous
 * layout, it shifts the previously calculated appointment and more-button bounds of each timeline
 * that has a previous interval. It then runs the base calculation using timeline-specific
 * intermediate calculators and view infos. Calculated view infos replace each scroll container's
 * list under a lock, and the container is flagged as calculated. After the final pass, updating
 * the container scroll bars waits until all running threads finish.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using System.Linq;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	public abstract class TimelineViewAppointmentAutoHeightLayoutCalculatorBase : HorizontalAppointmentAutoHeightLayoutCalculator {
		protected TimelineViewAppointmentAutoHeightLayoutCalculatorBase(ISupportAppointments viewInfo, AppointmentContentLayoutCalculator contentCalculator, GraphicsCache cache, AppointmentPainter painter)
			: base(viewInfo, contentCalculator, cache, painter) {
		}
		#region Async layout calculations
		public override void CalculateLayout(AppointmentsLayoutResult result, LayoutContextBase layoutContext, AppointmentBaseCollection editedAppointments, ResourceVisuallyContinuousCellsInfosCollection cellsInfos) {
			TimelineViewInfo viewInfo = ViewInfo as TimelineViewInfo;
			// Shifting happens only when async mode is disabled; in any other mode the method goes
			// straight to the base calculation.
			if(viewInfo != null && viewInfo.UseAsyncMode == SchedulerAsyncMode.Disabled) {
				var timelinesVisibleOnCalculate = cellsInfos.SelectMany(ci => ci.CellsInfoCollection).OfType<IVisuallyContinuousCellsInfo>();
				foreach(var cont in timelinesVisibleOnCalculate) {
					TimelineBase timeline = cont.ScrollContainer as TimelineBase;
					// A timeline without a previous interval has nothing to shift. After a shift,
					// the current bounds are stored as PrevCalculatedBounds so the next shift
					// starts from them.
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
		protected internal override AppointmentIntermediateLayoutCalculatorCore CreateIntermediateLayoutCalculator() {
			return new TimeLineAppointmentIntermediateLayoutCalculator(Scale, AppointmentsSnapToCells, ViewInfo.TimeZoneHelper);
		}
		/// <summary>
		/// Every more button is updated, whatever the view start.
		/// </summary>
		protected internal override bool ShouldUpdateMoreButton(MoreButton moreButton, DateTime viewStart) {
			return true;
		}
		protected internal override void ClearMoreButtons(IVisuallyContinuousCellsInfo cellsInfo) {
			// The slots are reset in place, so the array keeps its length and identity.
			for(int i = 0; i < cellsInfo.MoreButtons.Length; ++i)
				cellsInfo.MoreButtons[i] = MoreButton.Empty;
		}
		protected override AppointmentViewInfo CreateAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) {
			return new TimeLineAppointmentViewInfo(appointment, timeZoneHelper);
		}
		protected override void CopyCalculatedAppointmentViewInfosToCellContainer(AppointmentViewInfoCollection appointmentViewInfos, IVisuallyContinuousCellsInfo cellsInfo) {
			// Locking the target collection keeps any code that locks the same collection from
			// seeing it empty or half-filled between Clear and AddRange.
			lock(cellsInfo.ScrollContainer.AppointmentViewInfos) {
				cellsInfo.ScrollContainer.AppointmentViewInfos.Clear();
				cellsInfo.ScrollContainer.AppointmentViewInfos.AddRange(appointmentViewInfos);
				// IsCalculated is set inside the lock, so the container is marked done only after
				// its view infos are in place.
				cellsInfo.ScrollContainer.IsCalculated = true;
			}
		}
		protected override void AfterFinalLayoutCalculation(VisuallyContinuousCellsInfoCollection cellsInfos, AppointmentsLayoutResult layoutResult) {
			TimelineViewInfo viewInfo = ViewInfo as TimelineViewInfo;
			if(viewInfo == null)
				return;
			// The scroll-bar update is handed to the thread manager with the view info as its
			// argument, before the base post-processing runs.
			viewInfo.View.ThreadManager.WhenAllRunningThreadsFinish(vi => vi.UpdateContainerScrollBars(), viewInfo);
			base.AfterFinalLayoutCalculation(cellsInfos, layoutResult);
		}
		#endregion
	}
}
