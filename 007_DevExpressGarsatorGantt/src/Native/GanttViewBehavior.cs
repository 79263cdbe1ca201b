/*
 * Tree list view behavior for the Gantt view. It sizes to the view's maximum width under an
 * unbounded constraint, creates Gantt row data and best-fit controls, and adds a date-range
 * service summary to the base summaries. The extended summary dictionary is cached and rebuilt
 * only when the base class returns a different dictionary instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Grid.Native;
namespace DevExpress.Garsator.Gantt.Native {
	public class GanttViewBehavior : TreeListViewBehavior {
		/// <summary>
		/// Holds the last base dictionary and its extended copy. The base dictionary is compared by
		/// reference to decide whether to rebuild.
		/// </summary>
		IDictionary<ServiceSummaryItemKey, ServiceSummaryItem> baseSummaries;
		IDictionary<ServiceSummaryItemKey, ServiceSummaryItem> summaries;
		public GanttViewBehavior(GanttView view) : base(view) { }
		/// <summary>
		/// An infinite width gives no usable size, so the view's MaxAvailableWidth is used instead.
		/// </summary>
		protected override double CalcDesiredWidth(Size constraint) {
			if(Double.IsPositiveInfinity(constraint.Width))
				return View.MaxAvailableWidth;
			return constraint.Width;
		}
		protected internal override RowData CreateRowDataCore(DataTreeBuilder treeBuilder, bool updateDataOnly) {
			return new GanttRowData(treeBuilder);
		}
		internal ServiceSummaryItem DateRangeSummaryItem { get; private set; }
		internal override IDictionary<ServiceSummaryItemKey, ServiceSummaryItem> GetServiceSummaries() {
			IDictionary<ServiceSummaryItemKey, ServiceSummaryItem> initialSummaries = base.GetServiceSummaries();
			if(initialSummaries == baseSummaries)
				return summaries;
			else {
				baseSummaries = initialSummaries;
				// Copies the base dictionary so it is not modified. The date-range item is then
				// added, or replaces an entry with the same key.
				summaries = new Dictionary<ServiceSummaryItemKey, ServiceSummaryItem>(initialSummaries);
				// A new item is created on each rebuild, so DateRangeSummaryItem changes identity
				// whenever the base dictionary does.
				DateRangeSummaryItem = new ServiceSummaryItem(false) {
					CustomServiceSummaryItemType = CustomServiceSummaryItemType.DateRange,
					FieldName = GanttView.DateRangeFieldName,
					SummaryType = DevExpress.Data.SummaryItemType.Custom
				};
				summaries[new ServiceSummaryItemKey(DateRangeSummaryItem.FieldName, DateRangeSummaryItem.CustomServiceSummaryItemType, DateRangeSummaryItem.SummaryType)] = DateRangeSummaryItem;
				return summaries;
			}
		}
		internal override BestFitControlBase CreateBestFitControl(ColumnBase column) {
			return new GanttBestFitControl(this.View(), column);
		}
	}
	internal static class GanttViewBehaviorExtensions {
		public static GanttView View(this GanttViewBehavior behavior) {
			return (GanttView)behavior.View;
		}
	}
}
