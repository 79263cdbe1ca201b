/*
 * Supplies the Office2003 painting style for the scheduler. Each view factory builds the painter
 * for one view type, passes the right-to-left flag to its constructor and calls Initialize before
 * returning it, so callers get a painter that is ready to use. The date navigation bar painter is
 * built differently: it takes whether the active view can show a resource tab and copies this
 * style's DPI scale. The look-and-feel this style creates is fixed to Office2003.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerOffice2003PaintStyle
	public class SchedulerOffice2003PaintStyle : SchedulerPaintStyle {
		public override string Name { get { return "Office2003"; } }
		public override ViewPainter CreateDayViewPainter(bool isRightToLeft) {
			ViewPainter result = new DayViewPainterOffice2003(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateWorkWeekViewPainter(bool isRightToLeft) {
			ViewPainter result = new WorkWeekViewPainterOffice2003(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateWeekViewPainter(bool isRightToLeft) {
			ViewPainter result = new WeekViewPainterOffice2003(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateMonthViewPainter(bool isRightToLeft) {
			ViewPainter result = new MonthViewPainterOffice2003(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateTimelineViewPainter(bool isRightToLeft) {
			ViewPainter result = new TimelineViewPainterOffice2003(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateYearViewPainter(bool isRightToLeft) {
			ViewPainter result = new YearViewPainterOffice2003(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateGanttViewPainter(bool isRightToLeft) {
			ViewPainter result = new GanttViewPainterOffice2003(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateAgendaViewPainter(bool isRightToLeft) {
			ViewPainter result = new DevExpress.PeldaTia.Drawing.Internal.AgendaViewPainterOffice2003(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override DateNavigationBarPainter CreateDateNavigationBarPainter() {
			// The resource-tab flag is read from Scheduler.ActiveView once, when the painter is
			// created, and ScaleDPI is copied so the bar matches the rest of the style.
			DateNavigationBarPainter result = new DateNavigationBarPainter(Scheduler.ActiveView.CanShowResourceTab());
			result.ScaleDPI = ScaleDPI;
			return result;
		}
		protected internal override DevExpress.LookAndFeel.UserLookAndFeel CreateUserLookAndFeel() {
			return new SchedulerEmbeddedLookAndFeel();
		}
		#region SchedulerEmbeddedLookAndFeel
		/// <summary>
		/// The embedded look-and-feel sets its protected fields directly, so the Office2003 style
		/// applies from construction.
		/// </summary>
		internal sealed class SchedulerEmbeddedLookAndFeel : DevExpress.LookAndFeel.Helpers.EmbeddedLookAndFeel {
			public SchedulerEmbeddedLookAndFeel() {
				this.fStyle = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
				this.fUseWindowsXPTheme = false;
				// With the XP theme and the default look-and-feel both turned off, the Office2003
				// style set above is the one in effect.
				this.fUseDefaultLookAndFeel = false;
			}
		}
		#endregion
	}
	#endregion
}
