/*
 * Paints the day view and the work-week views built on it. Initialize creates the column,
 * time-ruler and time-indicator painters next to the base painters, and the draw methods use them
 * to paint the headers, the columns with their all-day cells, the ruler, the appointments and the
 * indicator. Appointments pass through one dispatching painter that holds two appointment
 * painters, one for all-day boxes and one for time-cell boxes. The style subclasses only swap in
 * their own header, navigation-button, column and indicator painters and default appearances. The
 * painter properties stay null until Initialize runs, so it must come before any draw call.
 */
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewPainter
	/// <summary>
	/// Paints a day view: its headers, the columns of time cells with their all-day cells, the time
	/// ruler, the appointments (all-day ones and those of the time cells, each with its own painter)
	/// and the time indicator. A paint style's subclass picks the look of each part.
	/// </summary>
	public abstract class DayViewPainter : ViewPainter {
		/// <summary>
		/// The right-to-left flag is handed on to every painter this class and its subclasses
		/// create.
		/// </summary>
		protected DayViewPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Set only by Initialize, and it also serves as the cells-layout painter.
		/// </summary>
		public DayViewColumnPainter ColumnPainter { get; private set; }
		public TimeRulerPainter TimeRulerPainter { get; private set; }
		public TimeIndicatorPainter TimeIndicatorPainter { get; private set; }
		/// <summary>The painter of the appointments of the all-day area.</summary>
		public AppointmentPainter AllDayAppointmentPainter { get { return ((DayViewDispatchAppointmentPainter)AppointmentPainter).AllDayAppointmentPainter; } }
		/// <summary>The painter of the appointments laid over the time cells.</summary>
		public AppointmentPainter TimeCellsAppointmentPainter { get { return ((DayViewDispatchAppointmentPainter)AppointmentPainter).TimeCellsAppointmentPainter; } }
		/// <summary>The column, ruler and indicator painters are made after the base ones and take the same DPI scale.</summary>
		public override void Initialize() {
			// The base runs first, and the ScaleDPI copied to the new painters below is read after
			// it.
			base.Initialize();
			ColumnPainter = CreateColumnPainter();
			ColumnPainter.ScaleDPI = ScaleDPI;
			// Only the column painter gets its own Initialize call; the ruler and indicator
			// painters are used as created, with only the scale copied.
			ColumnPainter.Initialize();
			TimeRulerPainter = CreateTimeRulerPainter();
			TimeRulerPainter.ScaleDPI = ScaleDPI;
			TimeIndicatorPainter = CreateTimeIndicatorPainter();
			TimeIndicatorPainter.ScaleDPI = ScaleDPI;
		}
		/// <summary>
		/// Factory called once from Initialize; style subclasses override it to return their styled
		/// column painter.
		/// </summary>
		protected virtual DayViewColumnPainter CreateColumnPainter() {
			return new DayViewColumnPainter(IsRightToLeft);
		}
		protected virtual TimeRulerPainter CreateTimeRulerPainter() {
			return new TimeRulerPainter(IsRightToLeft);
		}
		protected virtual TimeIndicatorPainter CreateTimeIndicatorPainter() {
			return new TimeIndicatorPainter(IsRightToLeft);
		}
		/// <summary>
		/// The casts in AllDayAppointmentPainter, TimeCellsAppointmentPainter and DrawAppointments
		/// rely on this returning a DayViewDispatchAppointmentPainter, so an override returning any
		/// other painter makes them throw. Each of the two areas gets its own plain
		/// AppointmentPainter instance.
		/// </summary>
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			return new DayViewDispatchAppointmentPainter(IsRightToLeft, new AppointmentPainter(IsRightToLeft), new AppointmentPainter(IsRightToLeft));
		}
		protected internal override ViewPainterBase SelectCellsLayoutPainter() {
			return ColumnPainter;
		}
		/// <summary>
		/// Resource headers are painted before date headers, both with the horizontal header
		/// painter, and the control is passed as the custom-draw hook.
		/// </summary>
		public override void DrawHeaders(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			ISupportCustomDraw customDraw = viewInfo.View.Control;
			HorizontalHeaderPainter.DrawHeaders(cache, viewInfo.ResourceHeaders, customDraw);
			HorizontalHeaderPainter.DrawHeaders(cache, viewInfo.DateHeaders, customDraw);
		}
		/// <summary>Each column with its all-day cell, the all-day appointments' statuses on the status lines, then the time ruler beside them.</summary>
		protected internal override void DrawCellContainers(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			ISupportCustomDraw customDraw = viewInfo.View.Control;
			// OfType skips any container that is not a DayViewColumn, so those are not painted
			// here.
			foreach (DayViewColumn column in viewInfo.CellContainers.OfType<DayViewColumn>()) {
				// The args cover the whole column: for a column of 5 cells the indexes run 0 to 4,
				// and a column with no cells gets LastVisibleIndex -1. The viewport is the
				// column's own bounds.
				DayViewColumnsPaintArgs args = new DayViewColumnsPaintArgs { Containers = viewInfo.CellContainers, Column = column, FirstVisibleIndex = 0, LastVisibleIndex = column.Cells.Count - 1, ViewPort = column.Bounds, Orientation = System.Windows.Forms.Orientation.Vertical };
				ColumnPainter.DrawColumn(cache, args, customDraw);
				// A column without an all-day cell is drawn with its time cells only.
				if (column.AllDayAreaCell != null)
					ColumnPainter.DrawAllDayAreaCell(cache, column, column.AllDayAreaCell);
			}
			// Status lines and the ruler exist only on a DayViewInfo, so any other view info gets
			// its columns and nothing more.
			DayViewInfo dayViewInfo = viewInfo as DayViewInfo;
			if (dayViewInfo != null)
				foreach (AppointmentStatusViewInfo status in dayViewInfo.AllDayAppointmentsStatuses)
					ColumnPainter.DrawStatusLineAppointmentStatus(cache, status);
			// The ruler is painted after the columns, so it lies over them where they overlap.
			if (dayViewInfo != null && dayViewInfo.TimeRulerViewInfo != null)
				TimeRulerPainter.Draw(cache, dayViewInfo.TimeRulerViewInfo, customDraw);
		}
		protected override void DrawTimeIndicator(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			DayViewInfo dayViewInfo = viewInfo as DayViewInfo;
			// The indicator is skipped for other view infos and whenever no indicator was laid
			// out.
			if (dayViewInfo != null && dayViewInfo.TimeIndicator != null)
				TimeIndicatorPainter.Draw(cache, dayViewInfo.TimeIndicator, viewInfo.View.Control);
		}
		/// <summary>The all-day appointments and those of the time cells, the selected ones over the rest.</summary>
		protected internal override void DrawAppointments(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			// When suppressed, nothing is drawn, not even by the base.
			if (viewInfo.View.SuppressDrawAppointments)
				return;
			DayViewInfo dayViewInfo = viewInfo as DayViewInfo;
			// View infos that are not day views fall back to the base painting.
			if (dayViewInfo == null) {
				base.DrawAppointments(cache, viewInfo);
				return;
			}
			// Two passes: unselected boxes first, then selected ones, so selected boxes land on
			// top of any they overlap. With A selected and B, C not, the first pass draws B and C
			// and the second draws A.
			foreach (bool selected in new[] { false, true }) {
				AppointmentViewInfoCollection viewInfos = new AppointmentViewInfoCollection();
				// Within a pass, all-day boxes are listed before time-cell boxes. Since Selected
				// is a bool, every box falls in exactly one pass.
				viewInfos.AddRange(dayViewInfo.AllDayAppointmentViewInfos.Concat(viewInfo.AppointmentViewInfos).Where(x => x.Selected == selected));
				((DayViewDispatchAppointmentPainter)AppointmentPainter).DrawAppointmentsWithoutScrolling(cache, viewInfos, viewInfo.View.Control);
			}
		}
	}
	#endregion
	#region DayViewPainterUltraFlat
	public class DayViewPainterUltraFlat : DayViewPainter {
		public DayViewPainterUltraFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Both separators between the view and its scrollbars are 1 wide.
		/// </summary>
		public override int ViewAndScrollbarVerticalSeparatorWidth { get { return 1; } }
		public override int ViewAndScrollbarHorizontalSeparatorHeight { get { return 1; } }
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderUltraFlatPainter(IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalUltraFlatPainter(IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonUltraFlatPainter(IsRightToLeft);
		}
		protected override DayViewColumnPainter CreateColumnPainter() {
			return new DayViewColumnUltraFlatPainter(IsRightToLeft);
		}
		protected override TimeIndicatorPainter CreateTimeIndicatorPainter() {
			return new TimeIndicatorUltraFlatPainter(IsRightToLeft);
		}
		/// <summary>
		/// The shared ultra-flat appearance set, with centred header text and the default vertical
		/// alignment for appointments.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return ViewPainterAppearances.CreateUltraFlat(HorzAlignment.Center, VertAlignment.Default);
		}
	}
	#endregion
	#region DayViewPainterWindowsXP
	/// <summary>
	/// Keeps the base separator sizes and uses the flat header helper for its default appearances.
	/// </summary>
	public class DayViewPainterWindowsXP : DayViewPainter {
		public DayViewPainterWindowsXP(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderWindowsXPPainter(IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalWindowsXPPainter(IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonWindowsXPPainter(IsRightToLeft);
		}
		protected override DayViewColumnPainter CreateColumnPainter() {
			return new DayViewColumnWindowsXPPainter(IsRightToLeft);
		}
		protected override TimeIndicatorPainter CreateTimeIndicatorPainter() {
			return new TimeIndicatorWindowsXPPainter(IsRightToLeft);
		}
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			// Built on each call from the flat header helper with centred captions and selection,
			// plus the appointment, navigation-button and more-button defaults; the
			// additional-header captions and the tab header are not among them.
			return new AppearanceDefaultInfo[] {
				HeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateSelectionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateHeaderSelectionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Center),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Default),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateFlatAppearance(),
				MoreButtonAppearanceHelper.CreateFlatAppearanceHovered()
			};
		}
	}
	#endregion
	#region WorkWeekViewPainterUltraFlat
	/// <summary>The work-week view is a day view of several days, so it is painted as one.</summary>
	public class WorkWeekViewPainterUltraFlat : DayViewPainterUltraFlat {
		/// <summary>
		/// Adds nothing to the ultra-flat day painter.
		/// </summary>
		public WorkWeekViewPainterUltraFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
	#endregion
	#region WorkWeekViewPainterWindowsXP
	public class WorkWeekViewPainterWindowsXP : DayViewPainterWindowsXP {
		public WorkWeekViewPainterWindowsXP(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
	#endregion
	#region WorkWeekViewPainterOffice2003
	/// <summary>
	/// Adds nothing to its base beyond the constructor.
	/// </summary>
	public class WorkWeekViewPainterOffice2003 : DayViewPainterOffice2003 {
		public WorkWeekViewPainterOffice2003(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
	#endregion
	#region DayViewColumnOffice2003Painter
	/// <summary>
	/// Adds nothing to DayViewColumnPainter beyond the constructor.
	/// </summary>
	public class DayViewColumnOffice2003Painter : DayViewColumnPainter {
		public DayViewColumnOffice2003Painter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
	#endregion
	#region TimeRulerOffice2003Painter
	/// <summary>
	/// Adds nothing to TimeRulerPainter beyond the constructor.
	/// </summary>
	public class TimeRulerOffice2003Painter : TimeRulerPainter {
		public TimeRulerOffice2003Painter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
	}
	#endregion
}
