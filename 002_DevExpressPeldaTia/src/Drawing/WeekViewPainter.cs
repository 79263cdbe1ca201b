/*
 * Provides the week and month view painters in the ultra-flat, Windows XP and Office 2003 styles,
 * plus each style's list of default appearances. SingleWeekPainter draws one week's day cells with
 * a TimeCellPainter and then each cell's date header with the header painter it was given.
 * WeekViewPainter.Initialize builds two such week painters from HorizontalHeaderPainter after
 * base.Initialize has run. The horizontal one is used for laying out cells, and the vertical one
 * draws them unless a subclass chooses otherwise. The style subclasses only swap the header,
 * navigation-button and separator sizes and the default appearances, so drawing order and painter
 * choice live in WeekViewPainter alone.
 */
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region SingleWeekPainter
	/// <summary>Draws the day cells of one week, then the date header at the top of each cell.</summary>
	public class SingleWeekPainter : ViewPainterBase {
		/// <summary>
		/// The header painter passed in draws every cell's date header; the cell painter is built
		/// here with the same right-to-left flag, so cells and headers always mirror alike.
		/// </summary>
		public SingleWeekPainter(bool isRightToLeft, SchedulerHeaderPainter headerPainter)
			: base(isRightToLeft) {
			HeaderPainter = headerPainter;
			CellPainter = new TimeCellPainter(isRightToLeft);
		}
		/// <summary>
		/// Also read by WeekViewInfo.CellsLayoutPainter, which lays cells out with this header
		/// painter rather than the week painter itself.
		/// </summary>
		internal SchedulerHeaderPainter HeaderPainter { get; private set; }
		internal TimeCellPainter CellPainter { get; private set; }
		/// <summary>
		/// Cells are drawn first and headers second, so each header lands over the top strip of its
		/// cell that the layout set as HeaderBounds; reversing the order would hide the dates under
		/// the cell fill.
		/// </summary>
		public virtual void Draw(GraphicsCache cache, SchedulerViewCellContainer week, ISupportCustomDraw customDrawProvider) {
			CellPainter.DrawCells(cache, week.Cells, customDrawProvider);
			// OfType skips cells that are not SingleWeekCellBase: such cells are still drawn by
			// the cell painter above, but get no date header.
			foreach (SingleWeekCellBase cell in week.Cells.OfType<SingleWeekCellBase>())
				HeaderPainter.Draw(cache, cell.Header, customDrawProvider);
		}
	}
	#endregion
	#region WeekViewPainter
	/// <summary>
	/// Paints a week view: its headers, then each week's day cells with the painter of the week's
	/// orientation (days side by side, or stacked in two columns), then the appointments.
	/// </summary>
	public abstract class WeekViewPainter : ViewPainter {
		protected WeekViewPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>Weeks whose days lie side by side (as the month view shows them).</summary>
		protected internal SingleWeekPainter HorizontalSingleWeekPainter { get; private set; }
		/// <summary>Weeks whose days are stacked (as the week view shows them).</summary>
		protected internal SingleWeekPainter VerticalSingleWeekPainter { get; private set; }
		/// <summary>The painter of the separators between tab areas.</summary>
		public SchedulerHeaderPainter TabAreaSeparatorPainter { get; private set; }
		/// <summary>
		/// base.Initialize runs first because the week painters below read HorizontalHeaderPainter;
		/// calling it later would build them from whatever that property held before.
		/// </summary>
		public override void Initialize() {
			base.Initialize();
			// The horizontal week painter wraps the view's horizontal header painter in a
			// HorizontalSingleWeekHeaderPainter, while the vertical one uses
			// HorizontalHeaderPainter directly for its date headers.
			HorizontalSingleWeekPainter = new SingleWeekPainter(IsRightToLeft, new HorizontalSingleWeekHeaderPainter(IsRightToLeft, HorizontalHeaderPainter));
			// Each painter made here copies this painter's ScaleDPI so that its sizes scale as the
			// view's do; a painter added here without it would keep its own value.
			HorizontalSingleWeekPainter.ScaleDPI = ScaleDPI;
			VerticalSingleWeekPainter = new SingleWeekPainter(IsRightToLeft, HorizontalHeaderPainter);
			VerticalSingleWeekPainter.ScaleDPI = ScaleDPI;
			// The separator painter comes from the virtual factory below, so a style can replace
			// it without overriding Initialize.
			TabAreaSeparatorPainter = CreateTabAreaSeparatorPainter();
			TabAreaSeparatorPainter.ScaleDPI = ScaleDPI;
		}
		/// <summary>
		/// The default is the flat separator for every style shown here, since none of the
		/// subclasses overrides this.
		/// </summary>
		protected internal virtual SchedulerHeaderPainter CreateTabAreaSeparatorPainter() {
			return new TabAreaSeparatorFlatPainter(IsRightToLeft);
		}
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			return new AppointmentPainter(IsRightToLeft);
		}
		/// <summary>
		/// Layout measures with the horizontal week painter even when drawing uses the vertical
		/// one, so the cell header sizes come from the horizontal header painter chain.
		/// </summary>
		protected internal override ViewPainterBase SelectCellsLayoutPainter() {
			return HorizontalSingleWeekPainter;
		}
		/// <summary>
		/// The view argument is not consulted here: every view drawn by this painter gets the
		/// vertical week painter unless a subclass chooses by view.
		/// </summary>
		protected virtual SingleWeekPainter SelectSingleWeekPainter(SchedulerViewBase view) {
			return VerticalSingleWeekPainter;
		}
		/// <summary>
		/// Resource headers are drawn before date headers, both with the horizontal header painter,
		/// and the view's control serves as the custom-draw provider for each.
		/// </summary>
		public override void DrawHeaders(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			ISupportCustomDraw customDraw = viewInfo.View.Control;
			HorizontalHeaderPainter.DrawHeaders(cache, viewInfo.ResourceHeaders, customDraw);
			HorizontalHeaderPainter.DrawHeaders(cache, viewInfo.DateHeaders, customDraw);
		}
		/// <summary>
		/// The week painter is chosen once per call, so every week of the view is drawn by the same
		/// painter; mixing orientations within one view would need a choice per week instead.
		/// </summary>
		protected internal override void DrawCellContainers(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			SingleWeekPainter painter = SelectSingleWeekPainter(viewInfo.View);
			foreach (SchedulerViewCellContainer week in viewInfo.CellContainers)
				painter.Draw(cache, week, viewInfo.View.Control);
		}
	}
	#endregion
	#region WeekViewPainterUltraFlat
	/// <summary>
	/// Ultra-flat week view painter: thin one-pixel separators beside the scrollbars and ultra-flat
	/// header and navigation-button painters.
	/// </summary>
	public class WeekViewPainterUltraFlat : WeekViewPainter {
		public WeekViewPainterUltraFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Both scrollbar separators are one pixel, replacing whatever width the base painter
		/// gives.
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
		/// <summary>
		/// Selection is aligned to the far side and appointments keep the default vertical
		/// alignment; the ultra-flat list has no separate cell header entries.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return ViewPainterAppearances.CreateUltraFlat(HorzAlignment.Far, VertAlignment.Default);
		}
	}
	#endregion
	#region WeekViewPainterWindowsXP
	/// <summary>
	/// Windows XP week view painter; its appearances come from the flat list, as there is no
	/// XP-specific list.
	/// </summary>
	public class WeekViewPainterWindowsXP : WeekViewPainter {
		public WeekViewPainterWindowsXP(bool isRightToLeft)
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
		/// <summary>
		/// CreateFlat takes no arguments, so the XP style always puts selection and cell headers at
		/// the far side.
		/// </summary>
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return ViewPainterAppearances.CreateFlat();
		}
	}
	#endregion
	#region WeekViewPainterOffice2003
	/// <summary>
	/// Office 2003 week view painter, with the Office 2003 header, navigation-button and appearance
	/// helpers.
	/// </summary>
	public class WeekViewPainterOffice2003 : WeekViewPainter {
		public WeekViewPainterOffice2003(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderOffice2003Painter(IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalOffice2003Painter(IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonOffice2003Painter(IsRightToLeft);
		}
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return ViewPainterAppearances.CreateOffice2003();
		}
	}
	#endregion
	#region MonthViewPainterUltraFlat
	/// <summary>
	/// Month view counterpart of WeekViewPainterUltraFlat, with the same separators, painters and
	/// appearance arguments but MonthViewPainter as its base.
	/// </summary>
	public class MonthViewPainterUltraFlat : MonthViewPainter {
		public MonthViewPainterUltraFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}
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
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return ViewPainterAppearances.CreateUltraFlat(HorzAlignment.Far, VertAlignment.Default);
		}
	}
	#endregion
	#region MonthViewPainterWindowsXP
	/// <summary>
	/// Month view counterpart of WeekViewPainterWindowsXP, also using the flat appearance list.
	/// </summary>
	public class MonthViewPainterWindowsXP : MonthViewPainter {
		public MonthViewPainterWindowsXP(bool isRightToLeft)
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
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return ViewPainterAppearances.CreateFlat();
		}
	}
	#endregion
	#region MonthViewPainterOffice2003
	/// <summary>
	/// Month view counterpart of WeekViewPainterOffice2003.
	/// </summary>
	public class MonthViewPainterOffice2003 : MonthViewPainter {
		public MonthViewPainterOffice2003(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderOffice2003Painter(IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalOffice2003Painter(IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonOffice2003Painter(IsRightToLeft);
		}
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			return ViewPainterAppearances.CreateOffice2003();
		}
	}
	#endregion
	#region ViewPainterAppearances
	/// <summary>The default appearances of the views in each style, headers centred. The week and month views put cell headers and selection to the far side; the ultra-flat list also serves the day and timeline views, which centre the selection.</summary>
	static class ViewPainterAppearances {
		/// <summary>
		/// Returns 14 entries: six header caption and line entries, three selection entries aligned
		/// as the caller asks, one appointment entry, two navigation-button and two more-button
		/// entries. For example, the week and month painters pass HorzAlignment.Far and
		/// VertAlignment.Default.
		/// </summary>
		public static AppearanceDefaultInfo[] CreateUltraFlat(HorzAlignment selectionAlignment, VertAlignment appointmentAlignment) {
			return new AppearanceDefaultInfo[] {
				HeaderAppearanceUltraFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceUltraFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceUltraFlatHelper.CreateSelectionAppearance(selectionAlignment),
				HeaderAppearanceUltraFlatHelper.CreateHeaderSelectionAppearance(selectionAlignment),
				HeaderAppearanceUltraFlatHelper.CreateHeaderAlternateSelectionAppearance(selectionAlignment),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(appointmentAlignment),
				NavigationButtonUltraFlatAppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonUltraFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateUltraFlatAppearance(),
				MoreButtonAppearanceHelper.CreateUltraFlatAppearanceHovered()
			};
		}
		/// <summary>
		/// Returns 18 entries: like the ultra-flat list but with fixed far selection, plus four
		/// cell header entries aligned far, and appointments at the default vertical alignment.
		/// </summary>
		public static AppearanceDefaultInfo[] CreateFlat() {
			return new AppearanceDefaultInfo[] {
				HeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateSelectionAppearance(HorzAlignment.Far),
				HeaderAppearanceFlatHelper.CreateHeaderSelectionAppearance(HorzAlignment.Far),
				HeaderAppearanceFlatHelper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
				CellHeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Default),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateFlatAppearance(),
				MoreButtonAppearanceHelper.CreateFlatAppearanceHovered()
			};
		}
		/// <summary>
		/// Same 18-entry shape and alignments as CreateFlat, built from the Office 2003 helpers
		/// instead of the flat ones.
		/// </summary>
		public static AppearanceDefaultInfo[] CreateOffice2003() {
			return new AppearanceDefaultInfo[] {
				HeaderAppearanceOffice2003Helper.CreateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceOffice2003Helper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionAppearance(HorzAlignment.Center),
				HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceOffice2003Helper.CreateSelectionAppearance(HorzAlignment.Far),
				HeaderAppearanceOffice2003Helper.CreateHeaderSelectionAppearance(HorzAlignment.Far),
				HeaderAppearanceOffice2003Helper.CreateHeaderAlternateSelectionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceOffice2003Helper.CreateHeaderCaptionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceOffice2003Helper.CreateHeaderCaptionLineAppearance(),
				CellHeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionAppearance(HorzAlignment.Far),
				CellHeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionLineAppearance(),
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(VertAlignment.Default),
				NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateOffice2003Appearance(),
				MoreButtonAppearanceHelper.CreateOffice2003AppearanceHovered()
			};
		}
	}
	#endregion
}
