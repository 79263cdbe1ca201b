/*
 * Creates the week containers for a week view grouped by date when resources are grouped into
 * categories. One horizontal single-week view info is made per visible category, and each covers
 * only the first visible interval. Each week is colored by its category's selected resource and
 * gets a position from its index before its borders are initialized.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewGroupByDateResourceCategoryCellsLayoutCalculator
	internal class WeekViewGroupByDateResourceCategoryCellsLayoutCalculator : WeekViewGroupByDateCellsLayoutCalculator {
		public WeekViewGroupByDateResourceCategoryCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		List<ResourceCategory> VisibleResourceCategories { get { return ViewInfo.VisibleResourceCategories; } }
		public override void CreateWeeks() {
			int count = VisibleResourceCategories.Count;
			for (int i = 0; i < count; i++) {
				ResourceCategory resourceCategory = VisibleResourceCategories[i];
				// The color index is the selected resource's position among the filtered
				// resources, not the category's index.
				SchedulerColorSchema colorSchema = GetColorSchema(resourceCategory.SelectedResource, ViewInfo.View.FilteredResources.IndexOf(resourceCategory.SelectedResource));
				SingleWeekViewInfo week = CreateWeek(resourceCategory, colorSchema);
				week.Position = ItemLayoutPositionHelper.CalculatePosition(i, count);
				InitializeContainerBorders(week);
				base.Weeks.Add(week);
			}
		}
		protected override SingleWeekViewInfo CreateWeek(ResourceCategory resourceCategory, SchedulerColorSchema colorSchema) {
			return new HorizontalSingleWeekViewInfo(ViewInfo, resourceCategory, View.GetVisibleIntervals()[0], colorSchema);
		}
	}
	#endregion
}
