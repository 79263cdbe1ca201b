/*
 * Paints one day cell of a single-month block: first the background, adorner background and
 * borders, then the cell's header through the supplied header painter. Draw copies the header
 * painter's DrawFullCellSelection flag into a field before drawing, and GetBackgroundAppearance
 * reads that field, so cells should be drawn through Draw. An out-of-scope day with
 * ShowOutOfScopeDays off keeps its plain appearance and gets no header.
 */
using DevExpress.Utils;
using DevExpress.Utils.Paint;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing;
using System.Drawing;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class SingleMonthCellPainter : SchedulerViewCellPainter {
		bool drawFullCellSelection;
		public SingleMonthCellPainter(bool isRightToLeft) : base(isRightToLeft) { }
		public void Draw(GraphicsCache cache, SingleMonthCellBase viewInfo, SchedulerHeaderPainter painter, ISupportCustomDraw customDrawProvider) {
			this.drawFullCellSelection = painter.DrawFullCellSelection;
			DrawCell(cache, viewInfo, customDrawProvider);
			DrawHeader(cache, viewInfo, painter, customDrawProvider);
		}
		protected void DrawHeader(GraphicsCache cache, SingleMonthCellBase viewInfo, SchedulerHeaderPainter painter, ISupportCustomDraw customDrawProvider) {
			// This cast throws InvalidCastException for any SingleMonthCellBase that is not a
			// YearSingleMonthCell.
			YearSingleMonthCell month = (YearSingleMonthCell)viewInfo;
			if (month.IsOutOfScopeDay && !month.ShowOutOfScopeDays)
				return;
			painter.Draw(cache, viewInfo.Header, customDrawProvider);
		}
		protected override AppearanceObject GetBackgroundAppearance(SchedulerViewCellBase cell) {
			YearSingleMonthCell monthCell = (YearSingleMonthCell)cell;
			if (monthCell.IsOutOfScopeDay && !monthCell.ShowOutOfScopeDays)
				return monthCell.Appearance;
			// When full-cell selection is on and selection is not hidden, a selected cell's
			// background uses the header's computed caption appearance instead of the cell's own.
			if (drawFullCellSelection && monthCell.Selected && !HideSelection)
				return monthCell.Header.CalcActualCaptionAppearance(HideSelection);
			return monthCell.Appearance;
		}
		protected override void DrawCellCore(GraphicsCache cache, SchedulerViewCellBase cell, ISupportCustomDraw customDrawProvider) {
			DrawBackground(cache, cell);
			DrawCellAdornerBackgroundCore(cache, cell, new Rectangle());
			DrawBorders(cache, cell);
		}
	}
}
