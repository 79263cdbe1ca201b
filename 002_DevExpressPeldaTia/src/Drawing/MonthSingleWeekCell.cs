/*
 * A month-view week cell that shades itself by one of two rules: odd-numbered months or days
 * before today. Any other mode gives the light colors. The back and border colors both read the
 * same Alternate flag, so they always switch together.
 */
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using System.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	public class MonthSingleWeekCell : HorizontalSingleWeekCell {
		/// <summary>
		/// Defaults to OddWeeks mode, which compares the cell's month rather than its week.
		/// </summary>
		public MonthSingleWeekCell(BaseHeaderAppearanceContainer headerAppearance, bool enhancedBorderCalculation)
			: this(headerAppearance, enhancedBorderCalculation, TimeCellHighlightMode.OddWeeks) {
		}
		public MonthSingleWeekCell(BaseHeaderAppearanceContainer headerAppearance, bool enhancedBorderCalculation, TimeCellHighlightMode mode)
			: base(headerAppearance, enhancedBorderCalculation) {
			TimeCellHighlightMode = mode;
		}
		protected internal TimeCellHighlightMode TimeCellHighlightMode { get; private set; }
		protected internal virtual bool Alternate {
			get {
				// In OddWeeks mode, a cell dated in March (month 3) is alternate and one in April
				// (month 4) is not, so whole months alternate their shading.
				if (TimeCellHighlightMode == TimeCellHighlightMode.OddWeeks)
					return Date.Month % 2 != 0;
				// Any mode other than OddWeeks and PastDays leaves every cell non-alternate.
				return TimeCellHighlightMode == TimeCellHighlightMode.PastDays && Date < DateTimeHelper.Today;
			}
		}
		protected internal override Color CalculateAppearanceBackColor(SchedulerColorSchema colorSchema) {
			return Alternate ? colorSchema.Cell : colorSchema.CellLight;
		}
		protected internal override Color CalculateAppearanceBorderColor(SchedulerColorSchema colorSchema) {
			return !Alternate ? colorSchema.CellLightBorderDark : colorSchema.CellBorderDark;
		}
	}
}
