/*
 * Builds the plain timeline more buttons: one per qualifying cell, with the cell's start time, the
 * container's layout mode and that cell's hidden appointment count.
 */
using System.Collections.Generic;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;

namespace DevExpress.PeldaTia.Internal {
	internal class TimelineViewMoreButtonsCalculator : MoreButtonsCalculator {
		public TimelineViewMoreButtonsCalculator(SchedulerViewInfoBase viewInfo) : base(viewInfo) {
		}
		TimelineViewInfo ViewInfo => (TimelineViewInfo)base.ViewInfo;
		public override MoreButtonCollection CreateMoreButtons(IList<IAppointmentLayoutInfo> intermediateResult,
			SchedulerViewCellContainer cellContainer) {
			MoreButtonCollection result = new MoreButtonCollection();
			// No buttons are built when more buttons are hidden or per-cell max positions were not
			// computed.
			if(!ViewInfo.View.ShowMoreButtons || cellContainer.MaxAppointmentPositionByCells == null)
				return result;
			for(int i = 0; i < cellContainer.Cells.Count; i++) {
				SchedulerViewCellBase cell = cellContainer.Cells[i];
				// A cell qualifies with a positive max position, or with zero when the timeline
				// scroll bar is hidden. A missing count array counts as 0.
				if(cellContainer.MaxAppointmentPositionByCells[i] > 0 ||
					(!ViewInfo.View.TimelineScrollBarVisible && cellContainer.MaxAppointmentPositionByCells[i] == 0)) {
					int invisibleAppointmentCount = cellContainer.InvisibleAppointmentCountByCells?[i] ?? 0;
					MoreButton button = CreateMoreButton(cell, cell.Interval.Start, cellContainer.AppointmentLayoutMode,
						invisibleAppointmentCount);
					result.Add(button);
				}
			}
			return result;
		}
	}
}
