/*
 * Draws a tab area with constant metrics in place of skin values. The four border overrides draw
 * nothing, so the area has no frame. TabAreaContentLayoutCalculator reads the Opt values through
 * ITabPainterContainer. With these values, unselected tabs get no horizontal grow and 2 px below.
 * The selected tab widens by 4, rises 2 and extends 4 below. Draw uses the wrapped tab painter for
 * each tab and then renders the buttons panel.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region Using Directives

	using System.Collections.Generic;
	using DevExpress.Skins;
	using DevExpress.Utils.Drawing;
	using DevExpress.DalratraEditors.ButtonPanel;
	using DevExpress.PeldaTia.Internal;
	#endregion
	public class TabAreaPainter : SchedulerHeaderPainter, ITabPainterContainer {
		public TabAreaPainter(bool isRightToLeft, SchedulerHeaderPainter tabHeaderPainter)
			: base(isRightToLeft) {
			TabPainter = tabHeaderPainter;
		}
		public int OptTabRowIndentNear { get { return 0; } }
		public int OptTabRowIndentFar { get { return 0; } }
		public int OptTabSelectedHeaderDownGrow { get { return 4; } }
		public int OptTabSelectedHeaderUpGrow { get { return 2; } }
		public int OptTabSelectedHeaderHGrow { get { return 4; } }
		public int OptTabHeaderHGrow { get { return 0; } }
		public int OptTabHeaderDownGrow { get { return 2; } }
		public int OptTabAreaButtonInterval { get { return 0; } }
		SchedulerHeaderPainter TabPainter { get; set; }
		SchedulerHeaderPainter ITabPainterContainer.TabPainter { get { return TabPainter; } }
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) { }
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) { }
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) { }
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) { }
		public override void Draw(GraphicsCache cache, SchedulerHeader header, ISupportCustomDraw customDrawProvider) {
			TabArea tabArea = (TabArea)header;
			DrawBackground(cache, header);
			SchedulerHeaderTab selected = null;
			List<SchedulerHeaderTab> headers = tabArea.HeaderTabs;
			// Tabs are drawn from last to first, so a lower-index tab paints over its overlapping
			// neighbour. The selected tab is held back and drawn last, on top of all others.
			for (int i = headers.Count - 1; i > -1; i--) {
				SchedulerHeaderTab tab = headers[i];
				if (tab.IsSelected)
					selected = tab;
				else
					TabPainter.Draw(cache, tab, customDrawProvider);
			}
			if (selected != null)
				TabPainter.Draw(cache, selected, customDrawProvider);
			// The panel is drawn only when its owner's painter is this flat panel painter type.
			// The view info receives the current cache before DrawObject uses it.
			SchedulerTabAreaButtonPanelPainter panelPainter = tabArea.ButtonsPanel.Owner.GetPainter() as SchedulerTabAreaButtonPanelPainter;
			if(panelPainter != null) {
				ObjectInfoArgs tabAreaButtonsPanelViewInfo = tabArea.ButtonsPanel.ViewInfo as ObjectInfoArgs;
				tabAreaButtonsPanelViewInfo.Cache = cache;
				ObjectPainter.DrawObject(cache, panelPainter, tabAreaButtonsPanelViewInfo);
			}			
		}
	}
}
