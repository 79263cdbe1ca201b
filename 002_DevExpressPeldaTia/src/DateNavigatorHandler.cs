/*
 * Classic calendar handler for the DateNavigator. When a scheduler is attached, today-button
 * clicks and date navigation go to a DateNavigatorCommonHandler; otherwise the base calendar
 * behaviour runs. It exposes its calendar, its view info and the base UpdateDateTime through
 * ICalendarControlHandler so the common handler can reach them.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using DevExpress.DalratraEditors.Calendar;
using DevExpress.DalratraEditors.Controls;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Localization;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Native;

#endregion

namespace DevExpress.PeldaTia {
	public class DateNavigatorHandler : CalendarControlHandler, ICalendarControlHandler {
		public DateNavigatorHandler(CalendarControlBase calendar) : base(calendar) {
			// Passing this lets the common handler reach the calendar and view info through the
			// explicit interface members below.
			this.DateNavigatorImplementation = new DateNavigatorCommonHandler(this);
		}
		protected override bool EnableAutoScroll { get { return DateNavigatorImplementation.AutoScroll; } }
		DateNavigatorCommonHandler DateNavigatorImplementation { get; set; }
		/// <summary>
		/// Double clicks are deliberately ignored.
		/// </summary>
		public override void OnDoubleClick(EventArgs e) { }
		protected override void OnTodayButtonClick(object sender, EventArgs e) {
			if (DateNavigatorImplementation.CanUse)
				DateNavigatorImplementation.TodayButtonClick();
			else
				base.OnTodayButtonClick(sender, e);
		}
		protected override void ChangeSelectedDateCore(int yearOffset, int monthOffset, int daysOffset, bool updateLayout, bool forceChangeState, int direction) {
			if (DateNavigatorImplementation.CanUse)
				DateNavigatorImplementation.ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, forceChangeState, direction);
			else
				base.ChangeSelectedDateCore(yearOffset, monthOffset, daysOffset, updateLayout, forceChangeState, direction);
		}
		/// <summary>
		/// A click is processed only when it lands on a cell and no marquee selection is under way.
		/// </summary>
		protected override bool CanProcessCellClick(CalendarCellViewInfo cell) {
			if (cell == null)
				return false;
			if (SelectionManager.IsMarqueeSelection)
				return false;
			return true;
		}
		#region ICalendarControlHandler Members
		/// <summary>
		/// Explicit member that exposes the protected base UpdateDateTime to
		/// DateNavigatorCommonHandler.
		/// </summary>
		DateTime ICalendarControlHandler.UpdateDateTime(DateTime dateTime, int yearOffset, int monthOffset, int daysOffset) {
			return base.UpdateDateTime(dateTime, yearOffset, monthOffset, daysOffset);
		}
		DevExpress.DalratraEditors.Controls.CalendarControl ICalendarControlHandler.Calendar { get { return this.Calendar; } }
		DevExpress.DalratraEditors.Controls.CalendarViewInfoBase ICalendarControlHandler.ViewInfo { get { return this.ViewInfo; } }
		#endregion
	}
}
