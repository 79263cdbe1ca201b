/*
 * Adjusts date navigator calendar cells: holiday cells take the holiday fore color and special
 * cells the special font. Each change first clones the appearance so a shared appearance object is
 * not changed for other cells.
 */
using System;
using DevExpress.Utils;
using DevExpress.DalratraEditors.Controls;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	public class DateNavigatorCellAppearanceProvider : ICalendarCellStyleProvider {
		DateNavigator dateNavigator;
		public DateNavigatorCellAppearanceProvider(DateNavigator calendar) {
			this.dateNavigator = calendar;
		}
		#region ICalendarCellStyleProvider Members
		public void UpdateAppearance(CalendarCellStyle cell) {
			// Holiday colouring needs a holiday, active cell, HighlightHolidays on, and a date
			// outside every selected range. A cell that is also special keeps this color, because
			// the second clone copies the first.
			if (cell.Holiday && cell.Active && dateNavigator.HighlightHolidays && !ContainsSelection(cell.Date)) {
				cell.Appearance = (AppearanceObject)cell.Appearance.Clone();
				cell.Appearance.ForeColor = cell.PaintStyle.HolidayCellAppearance.ForeColor;
			}
			if (cell.IsSpecial) {
				cell.Appearance = (AppearanceObject)cell.Appearance.Clone();
				cell.Appearance.Font = cell.PaintStyle.DayCellSpecialAppearance.Font;
			}
		}
		/// <summary>
		/// Checks whether a one-day range for the date lies within any selected range; with no
		/// selection it returns false.
		/// </summary>
		bool ContainsSelection(DateTime date) {
			DateRange range = new DateRange(date);
			foreach (DateRange sel in dateNavigator.SelectedRanges)
				if (sel.Contains(range))
					return true;
			return false;
		}
		#endregion
	}
}
