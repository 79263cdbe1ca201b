/*
 * Header painter for a horizontal single-week layout that hands alternate headers to a wrapped
 * painter and paints ordinary headers itself with little decoration. For ordinary headers, the
 * background is filled only when the header is selected, selection is not hidden and full-cell
 * selection is off, and no underline is drawn.
 */
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils;
using DevExpress.PeldaTia.Localization;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class HorizontalSingleWeekHeaderPainter : SchedulerHeaderPainter {
		public HorizontalSingleWeekHeaderPainter(bool isRightToLeft, SchedulerHeaderPainter wrappedPainter)
			: base(isRightToLeft) {
			WrappedPainter = wrappedPainter;
		}
		internal SchedulerHeaderPainter WrappedPainter { get; }
		/// <summary>
		/// Full-cell selection comes from the wrapped painter, so both paint paths agree on it.
		/// </summary>
		protected internal override bool DrawFullCellSelection { get { return WrappedPainter.DrawFullCellSelection; } }
		protected internal override void DrawBackground(GraphicsCache cache, SchedulerHeader header) {
			if (header.Alternate) {
				WrappedPainter.DrawBackground(cache, header);
				return;
			}
			if (!DrawFullCellSelection) {
				bool fillBackGround = header.Selected && !HideSelection;
				if (fillBackGround)
					base.DrawBackground(cache, header);
			}
		}
		/// <summary>
		/// Non-alternate headers get no underline because nothing runs after the alternate branch.
		/// </summary>
		protected internal override void DrawUnderline(GraphicsCache cache, SchedulerHeader header) {
			if (header.Alternate) {
				WrappedPainter.DrawUnderline(cache, header);
				return;
			}
		}
		protected internal override AppearanceObject GetActualCaptionAppearance(SchedulerHeader header) {
			if (header.Alternate)
				return WrappedPainter.GetActualCaptionAppearance(header);
			else
				return base.GetActualCaptionAppearance(header);
		}
		/// <summary>
		/// These empty overrides keep this painter from drawing any header border.
		/// </summary>
		protected override void DrawLeftBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {}
		protected override void DrawTopBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {}
		protected override void DrawRightBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {}
		protected override void DrawBottomBorder(GraphicsCache cache, BorderObjectViewInfo viewInfo) {}
	}
}
