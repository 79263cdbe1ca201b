/*
 * Defines the selection bar as a cell container that reports its own hit-test kind and fills
 * itself with SelectionBarCell instances. Each cell marks itself selected whenever the view
 * selection's interval overlaps its own interval.
 */
#region Using Directives

using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
#endregion


namespace DevExpress.PeldaTia.Drawing {
	#region SelectionBar
	public class SelectionBar : SchedulerViewCellContainer {
		public SelectionBar(SchedulerColorSchema colorSchema)
			: base(colorSchema) {
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.SelectionBar; } }
		protected internal override SchedulerViewCellBase CreateCellInstance() { return new SelectionBarCell(); }
	}
	#endregion
	#region SelectionBarCell
	public class SelectionBarCell : TimeCell {
		public SelectionBarCell() {
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.SelectionBarCell; } }
		internal SkinElementInfo CachedSkinElementInfo { get; set; }
		#region Operations
		protected internal override void UpdateSelection(SchedulerViewSelection selection) { 	  
			// The excluding-bounds test means a selection that only touches this cell at an
			// endpoint, such as one ending exactly where the cell starts, leaves it unselected.
			Selected = selection.Interval.IntersectsWithExcludingBounds(Interval);
		}
		#endregion
	}
	#endregion
}
