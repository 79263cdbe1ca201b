/*
 * Group row painters for the scheduler's grid. When a group row is a SchedulerGridGroupRowInfo,
 * they pass its Header to the horizontal header painter of the scheduler's active view. Any other
 * row falls back to the grid's own group row drawing. The skin variant also sizes group rows from
 * a header layout rather than from the grid's own metrics.
 */
#region Using Directives

using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraGrid.Drawing;
using DevExpress.DalratraGrid.Utils;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Grid.Drawing;
using DevExpress.PeldaTia.Drawing;
using DevExpress.DalratraGrid.Skins;
using DevExpress.Skins;

#endregion

namespace DevExpress.PeldaTia.Internal.Drawing {
	#region SchedulerGridGroupRowPainter
	public class SchedulerGridGroupRowPainter : GridGroupRowPainter {
		public SchedulerGridGroupRowPainter(GridElementsPainter elementsPainter) : base(elementsPainter) {
		}
		/// <summary>
		/// The scheduler grid view is found through the elements painter, and a fresh header
		/// painter is requested from the active view's painter for each drawn row.
		/// </summary>
		public override void DrawObject(ObjectInfoArgs e) {
			SchedulerGridView schedulerGridView = ElementsPainter.View as SchedulerGridView;
			SchedulerGridGroupRowInfo info = e as SchedulerGridGroupRowInfo;
			if (info != null) {
				SchedulerHeaderPainter painter = CreateHeaderPainter();
				painter.Draw(e.Cache, info.Header, schedulerGridView.Scheduler);
			}
			else
				base.DrawObject(e);
		}
		SchedulerHeaderPainter CreateHeaderPainter() {
			SchedulerGridView schedulerGridView = ElementsPainter.View as SchedulerGridView;
			return schedulerGridView.Scheduler.ActiveView.ViewInfo.Painter.CreateHorizontalHeaderPainter();
		}
	}
	#endregion
	#region SchedulerOffice2003GridGroupRowPainter
	public class SchedulerOffice2003GridGroupRowPainter : Office2003GridGroupRowPainter {
		public SchedulerOffice2003GridGroupRowPainter(GridElementsPainter elementsPainter) : base(elementsPainter) {
		}
	}
	#endregion
	#region SchedulerSkinGridGroupRowPainter
	public class SchedulerSkinGridGroupRowPainter : SkinGridGroupRowPainter {
		public SchedulerSkinGridGroupRowPainter(ISkinProvider provider, GridSkinElementsPainter painter)
			: base(provider, painter) {
		}
		public override void DrawGroupRowBackground(ObjectInfoArgs e) {
			base.DrawGroupRowBackground(e);
		}
		/// <summary>
		/// Default and minimum bounds are the same rectangle, anchored at the origin and sized by
		/// the header layout.
		/// </summary>
		public override Rectangle CalcObjectDefaultBounds(ObjectInfoArgs e) {
			return CalcObjectMinBounds(e.Cache);
		}
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			return CalcObjectMinBounds(e.Cache);
		}
		/// <summary>
		/// Measures a new AgendaGridHeader with a default header appearance through the preliminary
		/// header layout; of the arguments, only the cache affects the result.
		/// </summary>
		Rectangle CalcObjectMinBounds(GraphicsCache cache) {
			SchedulerHeaderPainter painter = CreateHeaderPainter();
			AgendaGridHeader header = new AgendaGridHeader(new BaseHeaderAppearance());
			SchedulerHeaderPreliminaryLayoutResult result = header.CalculateHeaderPreliminaryLayout(cache, painter);
			return new Rectangle(new Point(0, 0), result.Size);
		}
		public override void DrawObject(ObjectInfoArgs e) {
			SchedulerGridView gridView = ElementsPainter.View as SchedulerGridView;
			SchedulerGridGroupRowInfo info = e as SchedulerGridGroupRowInfo;
			// Unlike the non-skin painter, this one creates the header painter before checking the
			// row type.
			SchedulerHeaderPainter painter = CreateHeaderPainter();
			if (info != null) {
				painter.Draw(e.Cache, info.Header, gridView.Scheduler);
			}
			else
				base.DrawObject(e);
		}
		SchedulerHeaderPainter CreateHeaderPainter() {
			SchedulerGridView schedulerGridView = ElementsPainter.View as SchedulerGridView;
			return schedulerGridView.Scheduler.ActiveView.ViewInfo.Painter.CreateHorizontalHeaderPainter();
		}
	}
	#endregion
}
