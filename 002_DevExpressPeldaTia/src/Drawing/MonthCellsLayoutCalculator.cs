/*
 * Month-view layout calculators that build and place week rows per visible resource category
 * rather than per resource. CalcWeeksLayout walks the categories in order and uses each index as
 * the slot for week bounds and headers. CreateWeeksForResources creates one set of weeks per
 * category for that category's selected resource. It tags each set with a position derived from
 * the index and count, and InitializeContainerBorders later reads that position. Cell containers
 * from the preliminary layout are found by category identity and interval.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.PeldaTia.Drawing.Internal;
#endregion
namespace DevExpress.PeldaTia.Drawing {
	#region MonthViewGroupByDateCategoryCellsLayoutCalculator
	internal class MonthViewGroupByDateCategoryCellsLayoutCalculator : MonthViewGroupByDateCellsLayoutCalculator {
		public MonthViewGroupByDateCategoryCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		public override void CalcWeeksLayout(Rectangle bounds) {
			// The loop runs over categories, and index i stands in as the resource index, so
			// CalcWeekBounds and GetHeadersByWeekNumber return the slot for the i-th category.
			for (int i = 0; i < ViewInfo.VisibleResourceCategories.Count; i++) {
				CalcSeveralWeeksLayoutForResource(i, CalcWeekBounds(bounds, i), GetHeadersByWeekNumber(i));
			}
		}
		protected internal override void CreateWeeksForResources() {
			List<ResourceCategory> categories = ViewInfo.VisibleResourceCategories;
			int count = categories.Count;
			for (int i = 0; i < count; i++) {
				ResourceCategory category = categories[i];
				// The position comes from the index within the count. InitializeContainerBorders
				// tests its First and Last flags through container.Position.
				SchedulerItemLayoutPosition position = ItemLayoutPositionHelper.CalculatePosition(i, count);
				// The resource index passed on is the selected resource's place in the view's
				// filtered resources, not the category index i.
				CreateWeeksForResource(category.SelectedResource, category, ViewInfo.View.FilteredResources.IndexOf(category.SelectedResource), position);			
			}
		}
		protected override SchedulerViewCellContainer GetCellContainerByResourceAndInterval(Resource resource, ResourceCategory resourceCategory, TimeInterval interval) {
			return ViewInfo.PreliminaryLayoutResult.CellContainers.Find(
				delegate(SchedulerViewCellContainer cc) {
					// The resource argument is ignored. A container matches only when it holds
					// this exact category instance (reference equality) and an equal interval.
					return object.ReferenceEquals(cc.ResourceCategory, resourceCategory) && cc.Interval.Equals(interval);
				}
			);
		}
		protected internal override void InitializeContainerBorders(MonthSingleWeekViewInfo container, bool isNotLastContainer) {
			// Without enhanced border calculation, the inherited border rules apply unchanged.
			if (!ViewInfo.EnhancedBorderCalculation) {
				base.InitializeContainerBorders(container, isNotLastContainer);
				return;
			}
			ResetContainerBorders(container);
			bool isLast = (container.Position & SchedulerItemLayoutPosition.Last) == SchedulerItemLayoutPosition.Last;
			bool isFirst = (container.Position & SchedulerItemLayoutPosition.First) == SchedulerItemLayoutPosition.First;
			// The top border appears only on a first-visible container that is not in the first
			// category slot, and only when the view has a vertical separator. Otherwise it is
			// false.
			container.HasTopBorder = !isFirst && container.FirstVisible ? ViewInfo.HasVerticalSeparator : false;
			container.HasLeftBorder = true;
			// The non-short-circuit OR keeps the bottom border on the last category when the
			// caller says the container is not the last one. For example, isLast=true with
			// isNotLastContainer=true still gives a border.
			container.HasBottomBorder = !isLast | isNotLastContainer;
		}
	}
	#endregion
	#region MonthViewGroupByResourceTabAreaCellsLayoutCalculator
	internal class MonthViewGroupByResourceTabAreaCellsLayoutCalculator : MonthViewGroupByResourceCellsLayoutCalculator {
		public MonthViewGroupByResourceTabAreaCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		public override void CalcWeeksLayout(Rectangle bounds) {
			for (int i = 0; i < ViewInfo.VisibleResourceCategories.Count; i++) {
				CalcSeveralWeeksLayoutForResource(i, CalcWeekBounds(bounds, i), GetHeadersByWeekNumber(i));
			}
		}
		protected internal override void CreateWeeksForResources() {
			List<ResourceCategory> categories = ViewInfo.VisibleResourceCategories;
			int count = categories.Count;
			for (int i = 0; i < count; i++) {
				ResourceCategory category = categories[i];
				SchedulerItemLayoutPosition position = ItemLayoutPositionHelper.CalculatePosition(i, count);
				CreateWeeksForResource(category.SelectedResource, category, ViewInfo.View.FilteredResources.IndexOf(category.SelectedResource), position);
			}
		}
		/// <summary>
		/// Left and right borders mark edges between neighbouring categories: the first slot has no
		/// left border and the last has no right border. The bottom border is taken directly from
		/// the argument.
		/// </summary>
		protected internal override void InitializeContainerBorders(MonthSingleWeekViewInfo container, bool hasBottomBorder) {
			ResetContainerBorders(container);
			container.HasBottomBorder = hasBottomBorder;
			bool isLast = (container.Position & SchedulerItemLayoutPosition.Last) == SchedulerItemLayoutPosition.Last;
			bool isFirst = (container.Position & SchedulerItemLayoutPosition.First) == SchedulerItemLayoutPosition.First;
			container.HasRightBorder = !isLast;
			container.HasLeftBorder = !isFirst;
		}
		protected override SchedulerViewCellContainer GetCellContainerByResourceAndInterval(Resource resource, ResourceCategory resourceCategory, TimeInterval interval) {
			return ViewInfo.PreliminaryLayoutResult.CellContainers.Find(
				delegate(SchedulerViewCellContainer cc) {
					return object.ReferenceEquals(cc.ResourceCategory, resourceCategory) && cc.Interval.Equals(interval);
				}
			);
		}
		
	}
	#endregion
	#region MonthViewGroupByDateCategoryHeadersLayoutCalculator
	/// <summary>
	/// This class adds nothing to its base, so month view reuses the week view's headers layout for
	/// grouping by date and category.
	/// </summary>
	internal class MonthViewGroupByDateCategoryHeadersLayoutCalculator : WeekViewGroupByDateCategoryHeadersLayoutCalculator {
		public MonthViewGroupByDateCategoryHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter)
			: base(cache, viewInfo, painter) {
		}
	}
	#endregion
}
