/*
 * Casts the data control's total summary value for an item to T. A mismatched type throws
 * InvalidCastException.
 */
using System.Linq.Expressions;
using DevExpress.Garsator.Grid;

namespace DevExpress.Garsator.Gantt.Native {
	static class SummaryItemExtensions {
		public static T GetTotalSummaryValue<T>(this SummaryItemBase item, DataControlBase dataControl) {
			return (T)dataControl.GetTotalSummaryValue(item);
		}
	}
}
