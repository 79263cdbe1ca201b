/*
 * Year view grouped by date in which one month row is built per visible resource category instead
 * of per resource. CreateMonths walks the categories in order. Each month is colored from its
 * category's selected resource and that resource's position among the view's filtered resources,
 * gets its container borders, and is added to Months.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	internal class YearViewGroupByDateResourceCategoryCellsLayoutCalculator : YearViewGroupByDateCellsLayoutCalculator {
		public YearViewGroupByDateResourceCategoryCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		#region Properties
		List<ResourceCategory> VisibleResourceCategories { get { return ViewInfo.VisibleResourceCategories; } }
		#endregion
		#region Overrides
		public override void CreateMonths() {
			for (int i = 0, resourceCategoryCount = VisibleResourceCategories.Count; i < resourceCategoryCount; i++) {
				ResourceCategory resourceCategory = VisibleResourceCategories[i];
				SingleMonthViewInfo month = CreateMonth(resourceCategory, GetColorSchema(resourceCategory.SelectedResource, ViewInfo.View.FilteredResources.IndexOf(resourceCategory.SelectedResource)));
				// The flag passed is true only for the last category's month.
				InitializeContainerBorders(month, i == resourceCategoryCount - 1);
				Months.Add(month);
			}
		}
		protected override SingleMonthViewInfo CreateMonth(ResourceCategory resourceCategory, SchedulerColorSchema colorSchema) {
			return new YearHorizontalMonthViewInfo(ViewInfo, resourceCategory, View.GetVisibleIntervals()[0], colorSchema);
		}
		#endregion
		/// <summary>
		/// Resource-based creation still goes to the base class, which builds a month for a single
		/// resource.
		/// </summary>
		protected override SingleMonthViewInfo CreateMonth(Resource resource, SchedulerColorSchema colorSchema) {
			return base.CreateMonth(resource, colorSchema);
		}
	}
}
