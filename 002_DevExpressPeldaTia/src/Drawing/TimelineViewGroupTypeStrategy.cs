/*
 * Base strategy for timeline grouping modes. It adds an overridable factory that builds the
 * selection bar layout calculator from the cache, the view info, the painter and the headers the
 * bar anchors to.
 */
#region Using Directives

using DevExpress.PeldaTia.Internal;
using DevExpress.Utils.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia;
#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewGroupTypeStrategy
	public abstract class TimelineViewGroupTypeStrategy : ViewGroupTypeStrategy {
		public virtual SelectionBarLayoutCalculator CreateSelectionBarLayoutCalculator(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter, SchedulerHeaderCollection anchorHeaders) {
			return new SelectionBarLayoutCalculator(cache, viewInfo, painter, anchorHeaders);
		}
	}
	#endregion
}
