/*
 * Skin-style elements painter for the scheduler's grid; its group rows use
 * SchedulerSkinGridGroupRowPainter, with the view passed as the skin provider, so they are drawn
 * and sized as scheduler headers.
 */
#region Using Directives

using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraGrid.Drawing;
using DevExpress.DalratraGrid.Skins;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Views.Grid.Drawing;
using DevExpress.PeldaTia.Drawing;

#endregion

namespace DevExpress.PeldaTia.Internal.Drawing {
	#region SchedulerGridSkinElementsPainter
	public class SchedulerGridSkinElementsPainter : GridSkinElementsPainter {
		public SchedulerGridSkinElementsPainter(BaseView view) : base(view) {
		}
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new SchedulerSkinGridGroupRowPainter(View, this);
		}
	}
	#endregion
}
