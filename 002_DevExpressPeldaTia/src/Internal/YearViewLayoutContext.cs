/*
 * Collects the interval resources of every cell container in the preliminary layout into one list
 * for the year view. The foreach casts each container to YearHorizontalMonthViewInfo, so a
 * container of another type throws InvalidCastException.
 */
using System.Collections.Generic;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Internal {
	public class YearViewLayoutContext : MonthViewLayoutContext {
		public YearViewLayoutContext(YearView view) : base(view) { }
		protected override IEnumerable<IntervalObject> GetViewBasedIntervalResources() {
			var list = new List<IntervalObject>();
			foreach(YearHorizontalMonthViewInfo cellContainer in ViewInfo.PreliminaryLayoutResult.CellContainers) {
				foreach(IntervalObject res in cellContainer.IntervalResources) {
					list.Add(res);
				}
			}
			return list;
		}
	}
}
