/*
 * Paints one scheduler view cell. DrawCell first offers the cell to its custom draw event and
 * falls back to DrawCellCore, which fills the provider's background under semi-transparent
 * appearances, then fills the cell background, then draws the borders. Each border side is a
 * rectangle taken from the cell's scroll border bounds and filled with the appearance's border
 * brush. Subclasses choose the background appearance through GetBackgroundAppearance.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Drawing.Helpers;
using DevExpress.Utils.Extensions;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewCellPainter (base)
	public abstract class SchedulerViewCellPainter : BorderObjectPainter {
		bool hideSelection;
		protected SchedulerViewCellPainter(bool isRightToLeft) : base(isRightToLeft) {
		}
		public bool HideSelection { get { return hideSelection; } set { hideSelection = value; } }
		/// <summary>
		/// The default drawing is wrapped in a delegate so a custom draw handler can call it
		/// itself. When RaiseCustomDrawEvent returns true, the handler has drawn the cell and the
		/// default pass is skipped.
		/// </summary>
		public virtual void DrawCell(GraphicsCache cache, SchedulerViewCellBase cell, ISupportCustomDraw customDrawProvider) {
			DefaultDrawDelegate defaultDrawCell = () => {
				DrawCellCore(cache, cell, customDrawProvider);
			};
			if (cell.RaiseCustomDrawEvent(cache, customDrawProvider, defaultDrawCell))
				return;
			defaultDrawCell();
		}
		/// <summary>
		/// Borders are filled rectangles, not stroked lines. All four sides cast the view info to
		/// SchedulerViewCellBase, so only cells of that type can pass through them.
		/// </summary>
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerViewCellBase cellViewInfo = (SchedulerViewCellBase)viewInfo;
			Brush brush = cellViewInfo.Appearance.GetBorderBrush(cache);
			cache.FillRectangle(brush, cellViewInfo.ScrollLeftBorderBounds);
		}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerViewCellBase cellViewInfo = (SchedulerViewCellBase)viewInfo;
			Brush brush = cellViewInfo.Appearance.GetBorderBrush(cache);
			cache.FillRectangle(brush, cellViewInfo.ScrollTopBorderBounds);
		}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerViewCellBase cellViewInfo = (SchedulerViewCellBase)viewInfo;
			Brush brush = cellViewInfo.Appearance.GetBorderBrush(cache);
			cache.FillRectangle(brush, cellViewInfo.ScrollRightBorderBounds);
		}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {
			SchedulerViewCellBase cellViewInfo = (SchedulerViewCellBase)viewInfo;
			Brush brush = cellViewInfo.Appearance.GetBorderBrush(cache);
			cache.FillRectangle(brush, cellViewInfo.ScrollBottomBorderBounds);
		}
		protected void DrawBackgroundForTransparentCell(GraphicsCache cache, Rectangle bounds, ISupportCustomDraw supportCustomDraw) {
			cache.FillRectangle(supportCustomDraw.BackgroundColor, bounds);
		}
		protected bool IsBackTransparent(AppearanceObject cellAppearance) {
			Color color2 = cellAppearance.GetBackColor2();
			// Color.Empty has alpha 0, so the Empty check keeps an unset second gradient color
			// from marking the cell transparent. For example, a BackColor with alpha 255 and no
			// BackColor2 gives false, while a BackColor2 with alpha 128 gives true.
			return IsColorTransparent(cellAppearance.GetBackColor()) || color2 != Color.Empty && IsColorTransparent(color2);
		}
		bool IsColorTransparent(Color color) {
			return color.A < 255;
		}
		protected virtual void DrawCellCore(GraphicsCache cache, SchedulerViewCellBase cell, ISupportCustomDraw customDrawProvider) {
			// The provider's BackgroundColor is laid down first so a semi-transparent appearance
			// blends over it. Borders come last so the background fill does not cover them.
			if (IsBackTransparent(cell.Appearance))
				DrawBackgroundForTransparentCell(cache, cell.Bounds, customDrawProvider);
			DrawBackground(cache, cell);
			DrawBorders(cache, cell);
		}
		protected virtual void DrawBackground(GraphicsCache cache, SchedulerViewCellBase cell) {
			AppearanceObject appearance = GetBackgroundAppearance(cell);
			DrawBackground(cache, appearance, cell.Bounds);
		}
		protected void DrawBackground(GraphicsCache cache, AppearanceObject appearance, Rectangle bounds) {
			appearance.FillRectangle(cache, bounds);
		}
		#region GetAppearances methods
		protected abstract AppearanceObject GetBackgroundAppearance(SchedulerViewCellBase cell);
		#endregion
	}
	#endregion
}
