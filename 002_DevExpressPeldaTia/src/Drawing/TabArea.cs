/*
 * Lays out and hit-tests the strip that holds the tab headers, with its own buttons panel, using
 * the tab area skin element. A hit on the area goes first to each visible tab in list order, then
 * to the area's own panel buttons. Custom drawing is never raised for it. On disposal it also
 * disposes every tab it holds.
 */
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.DalratraEditors.ButtonPanel;
using DevExpress.PeldaTia.Buttons;
using System.Collections.Generic;
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class TabArea : SchedulerButtonsHeader {
		public TabArea(BaseHeaderAppearance appearance, SchedulerViewBase view) : base(appearance, view) { }

		public override SchedulerHitTest HitTestType => SchedulerHitTest.HeaderTabArea;

		/// <summary>
		/// List order sets hit-test priority, and the area disposes these tabs along with itself.
		/// </summary>
		public List<SchedulerHeaderTab> HeaderTabs { get; set; } = new List<SchedulerHeaderTab>();

		public override SchedulerHeaderPreliminaryLayoutResult
			CalculateHeaderPreliminaryLayout(GraphicsCache cache, SchedulerHeaderPainter painter) {
			return base.CalculateHeaderPreliminaryLayout(cache, painter);
		}
		public override SchedulerHitInfo CalculateHitInfo(Point pt, SchedulerHitInfo nextHitInfo) {
			SchedulerHitInfo info = base.CalculateHitInfo(pt, nextHitInfo);
			// The same object coming back means the point is outside the area, so tabs are not
			// checked.
			if (info == nextHitInfo)
				return nextHitInfo;

			foreach (var item in HeaderTabs) {
				if (item.IsVisible) {
					SchedulerHitInfo hitTab = item.CalculateHitInfo(pt, info);
					// A result that is a different object means this tab claimed the point; later
					// tabs are not checked.
					if (hitTab != info)
						return hitTab;
				}
			}

			BaseButtonInfo buttonInfo = ButtonsPanel.ViewInfo.CalcHitInfo(pt);

			if (buttonInfo != null)
				return new SchedulerHitInfo((buttonInfo.Button as SchedulerButton).ButtonInfo, SchedulerHitTest.HeaderTabCloseButton, info);

			return info;
		}

		protected internal override string CalcActualSkinElementName(bool hideSelection) {
			return SchedulerSkins.SkinTabArea;
		}

		protected internal override SchedulerHeaderPreliminaryLayoutResult
			CreatePreliminaryLayoutResultObject() {
			return new TabAreaPreliminaryLayoutResult();
		}

		protected internal override SchedulerHeaderContentLayoutCalculator
			CreateContentLayoutCalculator(SchedulerHeaderPreliminaryLayoutResult preliminaryResult) {
			return new TabAreaContentLayoutCalculator(this, (TabAreaPreliminaryLayoutResult)preliminaryResult);
		}

		protected internal override bool RaiseCustomDrawEvent(GraphicsCache cache, ISupportCustomDraw customDrawProvider, DefaultDrawDelegate defaultDrawDelegate) {
			// Always false, so no custom draw event is raised and the default drawing is used.
			return false;
		}

		protected override void CalculateHeaderAppearances(SchedulerHeaderPainter painter) {
			SetAppearanceParameters(painter, Appearance.HeaderCaption, Skins.SchedulerSkins.SkinTabArea);
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new TabArea(Appearance, View);
		}
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			// Runs after the base dispose; setting the list to null afterwards makes a repeated
			// call skip this block.
			if (HeaderTabs != null) {
				HeaderTabs.ForEach(x => x.Dispose());
				HeaderTabs.Clear();
				HeaderTabs = null;
			}
		}
		protected internal override BaseButtonsPanelPainter GetPanelPainter() {
			// Returns null when ViewInfo is missing or already disposed.
			if (ViewInfo?.IsDisposed ?? true)
				return null;
			return ViewInfo.Painter.TabAreaButtonPanelPainter;
		}
	}
}
