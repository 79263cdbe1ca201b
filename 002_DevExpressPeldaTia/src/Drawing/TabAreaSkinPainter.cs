namespace DevExpress.PeldaTia.Drawing {
	#region Using Directives

	using DevExpress.LookAndFeel;
	using DevExpress.Skins;
	using DevExpress.Utils.Drawing;
	using DevExpress.PeldaTia.Internal;
	using DevExpress.PeldaTia.Native;
	using System.Collections.Generic;

    #endregion
    /// <summary>
    /// Defines an object responsible for drawing the <see cref="DevExpress.PeldaTia.Drawing.TabArea"/>.
    /// </summary>
    public class TabAreaSkinPainter : SchedulerHeaderSkinPainter, ITabPainterContainer {
		/// <summary>
		/// Initializes a new instance of the <see cref="TabAreaSkinPainter"/> class, which can be attached to the specified look and feel object and which will align tabs from right to left, if the isRightToLeft parameter value is true.
		/// </summary>
		/// <param name="isRightToLeft">A value indicating whether the tab area will be aligned from right to left.</param>
		/// <param name="lookAndFeel">A look and feel object that will be the parent of the look and feel object of this instance.</param>
		/// <param name="tabPainter">Defines the header tabs painter.</param>
		public TabAreaSkinPainter(bool isRightToLeft, UserLookAndFeel lookAndFeel, SchedulerHeaderPainter tabPainter)
			: base(isRightToLeft, lookAndFeel) {
			TabPainter = tabPainter;
		}
		#region Properties
		/// <summary>
		/// Horizontal metrics scale with the horizontal DPI factor and vertical ones with the
		/// vertical factor.
		/// </summary>
		public int OptTabRowIndentNear { get { return GetPropertyValue(SchedulerSkins.OptTabRowIndentNear, true); } }
		public int OptTabRowIndentFar { get { return GetPropertyValue(SchedulerSkins.OptTabRowIndentFar, true); } }
		public int OptTabHeaderDownGrow { get { return GetPropertyValue(SchedulerSkins.OptTabHeaderDownGrow, false); } }
		public int OptTabSelectedHeaderDownGrow { get { return GetPropertyValue(SchedulerSkins.OptTabSelectedHeaderDownGrow, false); } }
		public int OptTabSelectedHeaderUpGrow { get { return GetPropertyValue(SchedulerSkins.OptTabSelectedHeaderUpGrow, false); } }
		public int OptTabSelectedHeaderHGrow { get { return GetPropertyValue(SchedulerSkins.OptTabSelectedHeaderHGrow, true); } }
		public int OptTabHeaderHGrow { get { return GetPropertyValue(SchedulerSkins.OptTabHeaderHGrow, true); } }
		public int OptTabAreaButtonInterval { get { return GetPropertyValue(SchedulerSkins.OptTabAreaButtonInterval, true); } }
		/// <summary>
		/// Skin element info is not cached for this painter.
		/// </summary>
		public override bool ShouldCacheSkinElementInfo { get { return false; } }
		public override int CaptionLineWidth { get { return 0; } }
		#endregion
		SchedulerHeaderPainter TabPainter { get; set; }
		SchedulerHeaderPainter ITabPainterContainer.TabPainter { get { return TabPainter; } }
		public override void Draw(GraphicsCache cache, SchedulerHeader header, ISupportCustomDraw customDrawProvider) {
			TabArea tabArea = (TabArea)header;
			DrawBackground(cache, header);
			SchedulerHeaderTab selected = null;
			List<SchedulerHeaderTab> headers = tabArea.HeaderTabs;
			// The selected tab is drawn last so it overlaps its neighbours. Others are drawn in
			// reverse order.
			for (int i = headers.Count - 1; i > -1; i--) {
				SchedulerHeaderTab tab = headers[i];
				if (tab.IsSelected)
					selected = tab;
				else
					TabPainter.Draw(cache, tab, customDrawProvider);
			}
			if (selected != null)
				TabPainter.Draw(cache, selected, customDrawProvider);
			// The panel is drawn only when its owner supplies the skin panel painter.
			SchedulerTabAreaButtonPanelSkinPainter panelPainter = tabArea.ButtonsPanel.Owner.GetPainter() as SchedulerTabAreaButtonPanelSkinPainter;
			if (panelPainter != null) {
				ObjectInfoArgs tabAreaButtonsPanelViewInfo = tabArea.ButtonsPanel.ViewInfo as ObjectInfoArgs;
				tabAreaButtonsPanelViewInfo.Cache = cache;
				ObjectPainter.DrawObject(cache, panelPainter, tabAreaButtonsPanelViewInfo);
			}
		}
		#region PropertyAccess
		/// <summary>
		/// Reads an integer skin property, rounded after scaling by the factor for the given axis,
		/// with 0 passed as the default.
		/// </summary>
		int GetPropertyValue(string skinPropertyName, bool isHorizontal) {
			return SchedulerSkinManager.GetOrLoadSkinValue(this.LookAndFeel, skinPropertyName, 
				skin => skin.Properties.GetRoundScaledIntegerOrDefault(skinPropertyName, 0, isHorizontal ? ScaleDPI.ScaleFactorHorz : ScaleDPI.ScaleFactorVert));
		}
		#endregion
	}
}
