/*
 * Flat-style tab area painter. It keeps all of TabAreaPainter's fixed metrics and drawing, and its
 * DrawBackground override only calls the base implementation.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region Using Directives

	using DevExpress.Utils.Drawing;
	using DevExpress.PeldaTia.Internal;
	using DevExpress.PeldaTia.Native;
	using DevExpress.DalratraEditors.ButtonPanel;
	#endregion
	#region TabAreaFlatPainter
	public class TabAreaFlatPainter : TabAreaPainter {		
		public TabAreaFlatPainter(bool isRightToLeft, SchedulerHeaderPainter tabHeaderPainter)
			: base(isRightToLeft, tabHeaderPainter) {
		}
		protected internal override void DrawBackground(GraphicsCache cache, SchedulerHeader header) {
			base.DrawBackground(cache, header);
		}
	}
	#endregion
}
