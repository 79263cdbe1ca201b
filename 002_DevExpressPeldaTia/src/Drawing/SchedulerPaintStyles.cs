/*
 * Two scheduler paint styles, UltraFlat and WindowsXP, each serving as a factory for view painters
 * and the date navigation bar painter. Each view factory method builds the style-specific painter
 * for the requested right-to-left direction and calls Initialize before returning it, so callers
 * receive a painter that is already initialized. The navigation bar painter is set up from the
 * scheduler's active view and the style's DPI scale. Each style also supplies its own embedded
 * look-and-feel, and the two differ in style and in whether the Windows XP theme is used.
 */
using DevExpress.Skins;
using DevExpress.LookAndFeel;
namespace DevExpress.PeldaTia.Drawing {
	using DevExpress.Utils;
	using DevExpress.PeldaTia;
	using DevExpress.PeldaTia.Drawing;
	using DevExpress.PeldaTia.Localization;
	using DevExpress.LookAndFeel.Helpers;
	using DevExpress.Utils.WXPaint;
	using DevExpress.Utils.Localization.Internal;
	using DevExpress.LookAndFeel;
	using DevExpress.PeldaTia.Drawing.Internal;
	using DevExpress.Utils.Drawing;
	#region SchedulerUltraFlatPaintStyle
	public class SchedulerUltraFlatPaintStyle : SchedulerPaintStyle {
		#region IPaintStyle Members
		public override string Name { get { return "UltraFlat"; } }
		/// <summary>
		/// Initialize is called before returning, so every painter from this factory arrives
		/// already initialized. The same pattern repeats for each view below.
		/// </summary>
		public override ViewPainter CreateDayViewPainter(bool isRightToLeft) {
			ViewPainter result = new DayViewPainterUltraFlat(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateWorkWeekViewPainter(bool isRightToLeft) {
			ViewPainter result = new WorkWeekViewPainterUltraFlat(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateWeekViewPainter(bool isRightToLeft) {
			ViewPainter result = new WeekViewPainterUltraFlat(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateMonthViewPainter(bool isRightToLeft) {
			ViewPainter result = new MonthViewPainterUltraFlat(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateTimelineViewPainter(bool isRightToLeft) {
			ViewPainter result = new TimelineViewPainterUltraFlat(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateYearViewPainter(bool isRightToLeft) {
			ViewPainter result = new YearViewPainterUltraFlat(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateGanttViewPainter(bool isRightToLeft) {
			ViewPainter result = new GanttViewPainterUltraFlat(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateAgendaViewPainter(bool isRightToLeft) {
			// The agenda painter is referenced by its qualified name from the Internal namespace.
			ViewPainter result = new PeldaTia.Drawing.Internal.AgendaViewPainterUltraFlat(isRightToLeft);
			result.Initialize();
			return result;
		}
		/// <summary>
		/// Scheduler and its ActiveView are dereferenced here, so both must be set when this is
		/// called. The constructor argument is whether the active view can show the resource tab,
		/// and the DPI scale is copied onto the painter afterwards.
		/// </summary>
		public override DateNavigationBarPainter CreateDateNavigationBarPainter() {
			DateNavigationBarPainter result = new DateNavigationBarPainter(Scheduler.ActiveView.CanShowResourceTab());
			result.ScaleDPI = ScaleDPI;
			return result;
		}
		/// <summary>
		/// A new look-and-feel instance is created on each call, fixed to UltraFlat.
		/// </summary>
		protected internal override UserLookAndFeel CreateUserLookAndFeel() {
			return new SchedulerEmbeddedLookAndFeel();
		}
		#endregion
		/// <summary>
		/// The constructor presets the inherited fields: UltraFlat style, Windows XP theme off, and
		/// the default look-and-feel not used.
		/// </summary>
		internal sealed class SchedulerEmbeddedLookAndFeel : EmbeddedLookAndFeel {
			public SchedulerEmbeddedLookAndFeel() : base() {
				this.fStyle = LookAndFeelStyle.UltraFlat;
				this.fUseWindowsXPTheme = false;
				this.fUseDefaultLookAndFeel = false;
			}
		}
	}
	#endregion
	#region SchedulerWindowsXPPaintStyle
	public class SchedulerWindowsXPPaintStyle : SchedulerPaintStyle {
		public override string Name { get { return "WindowsXP"; } }
		/// <summary>
		/// Reported as available only while the painter reports that themes are enabled.
		/// </summary>
		public override bool IsAvailable { get { return Painter.ThemesEnabled; } }
		public override ViewPainter CreateDayViewPainter(bool isRightToLeft) {
			ViewPainter result = new DayViewPainterWindowsXP(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateWorkWeekViewPainter(bool isRightToLeft) {
			ViewPainter result = new WorkWeekViewPainterWindowsXP(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateWeekViewPainter(bool isRightToLeft) {
			ViewPainter result = new WeekViewPainterWindowsXP(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateMonthViewPainter(bool isRightToLeft) {
			ViewPainter result = new MonthViewPainterWindowsXP(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateTimelineViewPainter(bool isRightToLeft) {
			ViewPainter result = new TimelineViewPainterWindowsXP(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateYearViewPainter(bool isRightToLeft) {
			ViewPainter result = new YearViewPainterWindowsXP(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateGanttViewPainter(bool isRightToLeft) {
			ViewPainter result = new GanttViewPainterWindowsXP(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override ViewPainter CreateAgendaViewPainter(bool isRightToLeft) {
			ViewPainter result = new PeldaTia.Drawing.Internal.AgendaViewPainterWindowsXP(isRightToLeft);
			result.Initialize();
			return result;
		}
		public override DateNavigationBarPainter CreateDateNavigationBarPainter() {
			DateNavigationBarPainter result = new DateNavigationBarPainter(Scheduler.ActiveView.CanShowResourceTab());
			result.ScaleDPI = ScaleDPI;
			return result;
		}
		protected internal override UserLookAndFeel CreateUserLookAndFeel() {
			return new SchedulerEmbeddedLookAndFeel();
		}
		/// <summary>
		/// Same as the UltraFlat nested class, except that the style is Flat and the Windows XP
		/// theme is switched on.
		/// </summary>
		internal sealed class SchedulerEmbeddedLookAndFeel : EmbeddedLookAndFeel {
			public SchedulerEmbeddedLookAndFeel() : base() {
				this.fStyle = LookAndFeelStyle.Flat;
				this.fUseWindowsXPTheme = true;
				this.fUseDefaultLookAndFeel = false;
			}
		}
	}
	#endregion
}
