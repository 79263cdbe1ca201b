/*
 * Cell layout for a week view grouped by resource in a tab-area style, driven by resource
 * categories instead of single resources. One vertical-resource week is made per visible category,
 * colored by the category's selected resource and positioned by its index. With enhanced border
 * calculation each week keeps a top border and draws side borders only on interior edges, based on
 * its position flags.
 */
using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region WeekViewGroupByResourceTabAreaCellsLayoutCalculator
	internal class WeekViewGroupByResourceTabAreaCellsLayoutCalculator : WeekViewGroupByResourceCellsLayoutCalculator {
		public WeekViewGroupByResourceTabAreaCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		List<ResourceCategory> VisibleResourceCategories { get { return ViewInfo.VisibleResourceCategories; } }
		public override void CreateWeeks() {
			int count = VisibleResourceCategories.Count;
			for (int i = 0; i < count; i++) {
				ResourceCategory resourceCategory = VisibleResourceCategories[i];
				SchedulerColorSchema colorSchema = GetColorSchema(resourceCategory.SelectedResource, ViewInfo.View.FilteredResources.IndexOf(resourceCategory.SelectedResource));
				SingleWeekViewInfo week = CreateWeek(resourceCategory, colorSchema);
				// Position has to be set before InitializeContainerBorders, which reads the First
				// and Last flags from it.
				week.Position = ItemLayoutPositionHelper.CalculatePosition(i, count);
				InitializeContainerBorders(week);
				base.Weeks.Add(week);
			}
		}
		protected internal override void InitializeContainerBorders(SchedulerViewCellContainer container) {
			if (ViewInfo.EnhancedBorderCalculation) {
				ResetContainerBorders(container);
				SingleWeekViewInfo week = container as SingleWeekViewInfo;
				// Containers that are not weeks keep the borders just reset.
				if (week == null)
					return;
				week.HasTopBorder = true;
				week.HasBottomBorder = false;
				// A week flagged both First and Last, as with a single category, gets no side
				// borders; a middle week gets both.
				week.HasRightBorder = (week.Position & SchedulerItemLayoutPosition.Last) == 0;
				week.HasLeftBorder = (week.Position & SchedulerItemLayoutPosition.First) == 0;
			}
			else
				base.InitializeContainerBorders(container);
		}
		protected override SingleWeekViewInfo CreateWeek(ResourceCategory resourceCategory, SchedulerColorSchema colorSchema) {
			return CreateVerticalResourceWeek(resourceCategory, View.GetVisibleIntervals()[0], colorSchema);
		}
	}
	#endregion
}
