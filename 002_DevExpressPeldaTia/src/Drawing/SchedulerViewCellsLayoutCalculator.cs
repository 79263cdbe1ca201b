/*
 * Base for layout calculators of views built from cell containers. It adds resource color
 * selection, vertical overlap adjustment of week rectangles, border resets, and lookup of
 * containers from the preliminary layout.
 */
#region Using Directives

using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using System;
using System.Drawing;
using DevExpress.PeldaTia;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewCellsLayoutCalculator

	public abstract class SchedulerViewCellsLayoutCalculator : SchedulerViewLayoutCalculatorBase {
		protected SchedulerViewCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter)
			: base(cache, viewInfo, painter) {
		}
		#region Color Schema

		/// <summary>
		/// When the control has a base color scheme, every resource gets a clone of that scheme,
		/// while the resource's own cell color is still looked up and cached under its id.
		/// Otherwise the resource's own schema is returned. In both cases the color index comes
		/// from CalculateResourceColorIndex.
		/// </summary>
		protected internal virtual SchedulerColorSchema GetColorSchema(Resource resource, int visibleResourceIndex) {
			int resourceColorIndex = CalculateResourceColorIndex(visibleResourceIndex);
			if (View.Control.HasBaseColorScheme) {
				SchedulerColorSchema result = (SchedulerColorSchema)View.Control.BaseColorScheme.Clone();
				Color cellColor = View.GetResourceColorSchema(resource, resourceColorIndex).Cell;
				View.CacheResourceColor(resource.Id, cellColor);
				return result;
			}
			else
				return View.GetResourceColorSchema(resource, resourceColorIndex);
		}
		#endregion
		protected int GetVerticalOvertlap() {
			// The week and timeline views lay their cells out with a header painter; the year view
			// lays them out with its month painter, whose header painter gives the overlap.
			SingleMonthPainter monthPainter = Painter as SingleMonthPainter;
			// Any painter that is neither a SingleMonthPainter nor a SchedulerHeaderPainter makes
			// this cast throw InvalidCastException.
			return (monthPainter != null ? monthPainter.HeaderPainter : (SchedulerHeaderPainter)Painter).VerticalOverlap;
		}
		/// <summary>
		/// Moves only the top edge up by the overlap, which grows the height: top 100 with overlap
		/// 1 gives 99. AdjustWeekVerticallyDown moves the top edge down and shrinks the height.
		/// </summary>
		protected internal Rectangle AdjustWeekVerticallyUp(int left, int top, int right, int bottom) {
			int overlap = GetVerticalOvertlap();
			return Rectangle.FromLTRB(left, top - overlap, right, bottom);
		}
		protected internal Rectangle AdjustWeekVerticallyDown(int left, int top, int right, int bottom) {
			int overlap = GetVerticalOvertlap();
			return Rectangle.FromLTRB(left, top + overlap, right, bottom);
		}
		protected internal virtual void ResetContainerBorders(SchedulerViewCellContainer container) {
			container.HasLeftBorder = false;
			container.HasTopBorder = false;
			container.HasRightBorder = false;
			container.HasBottomBorder = false;
		}
		/// <summary>
		/// With a category, containers match on that category and an equal interval, and the
		/// resource is ignored. Without a category, ResourceBase.Empty matches any container's
		/// resource. The first match in list order is returned.
		/// </summary>
		protected virtual SchedulerViewCellContainer GetCellContainerByResourceAndInterval(Resource resource, ResourceCategory resourceCategory, TimeInterval interval) {
			if (resourceCategory != null)
				return ViewInfo.PreliminaryLayoutResult.CellContainers.Find(delegate(SchedulerViewCellContainer cc) { return cc.ResourceCategory == resourceCategory && cc.Interval.Equals(interval); });
			else
				return ViewInfo.PreliminaryLayoutResult.CellContainers.Find(delegate(SchedulerViewCellContainer cc) { return (cc.Resource == resource || resource == DevExpress.PeldaTia.Internal.Implementations.ResourceBase.Empty) && cc.Interval.Equals(interval); });
		}
	}
	#endregion
}
