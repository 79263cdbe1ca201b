/*
 * Chooses the layout calculators for a timeline view with no grouping. Cells, headers and visually
 * continuous cells infos each get their group-by-none timeline calculator. Navigation buttons and
 * the selection bar keep the calculators inherited from the base strategies.
 */
#region Using Directives

using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia;
using DevExpress.Skins;
using DevExpress.Utils;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewGroupByNoneStrategy
	public class TimelineViewGroupByNoneStrategy : TimelineViewGroupTypeStrategy {
		/// <summary>
		/// The cache, view info and painter are passed straight through, so the calculator works
		/// against the same drawing context as the caller.
		/// </summary>
		public override SchedulerViewCellsLayoutCalculator CreateCellsLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			return new TimelineViewGroupByNoneCellsLayoutCalculator(cache, viewInfo, painter);
		}
		public override SchedulerViewHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerHeaderPainter painter) {
			return new TimelineViewGroupByNoneHeadersLayoutCalculator(cache, viewInfo, painter);
		}
		/// <summary>
		/// Both arguments are ignored, and every call returns a new calculator.
		/// </summary>
		public override VisuallyContinuousCellsInfosCalculator CreateVisuallyContinuousCellsInfosCalculator(SchedulerViewInfoBase viewInfo, bool alternate) {
			return new TimelineViewGroupByNoneVisuallyContinuousCellsInfosCalculator();
		}
	}
	#endregion
}
