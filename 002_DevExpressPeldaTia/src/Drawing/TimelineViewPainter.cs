/*
 * Paints a timeline view in several visual styles. The abstract base builds a cell painter and a
 * time indicator painter in Initialize, copying its ScaleDPI into both. It draws the date headers
 * in a row and the resource headers in a column, then the cells of each container. Each style's
 * subclass overrides factory methods to supply its own header, navigation button, time indicator
 * and appointment painters. Each Gantt painter derives from the timeline painter of its style and
 * replaces only the appointment painter.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineViewPainter
	/// <summary>
	/// Paints a timeline view: its scale and resource headers, the cells of each resource's row,
	/// the appointments as bars along the rows, and the time indicator in the style's look.
	/// </summary>
	public abstract class TimelineViewPainter : ViewPainter {
		protected TimelineViewPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Null until Initialize runs, like CellPainter, so drawing needs Initialize to have been
		/// called first.
		/// </summary>
		public TimeIndicatorPainter TimeIndicatorPainter { get; private set; }
		public TimeCellPainter CellPainter { get; private set; }
		public override void Initialize() {
			// The base runs first; the two painters made below take ScaleDPI as it stands after
			// that call.
			base.Initialize();
			CellPainter = new TimeCellPainter(IsRightToLeft);
			CellPainter.ScaleDPI = ScaleDPI;
			// Goes through the virtual factory, so a style subclass can supply its own indicator
			// painter, as the ultra flat one does.
			TimeIndicatorPainter = CreateTimeIndicatorPainter();
			TimeIndicatorPainter.ScaleDPI = ScaleDPI;
		}
		protected virtual TimeIndicatorPainter CreateTimeIndicatorPainter() {
			return new TimeIndicatorPainter(IsRightToLeft);
		}
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			return new TimelineAppointmentPainter(IsRightToLeft);
		}
		/// <summary>
		/// Cells are laid out with the same painter that draws them in DrawCellContainers.
		/// </summary>
		protected internal override ViewPainterBase SelectCellsLayoutPainter() {
			return CellPainter;
		}
		public override void DrawHeaders(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			// The control is passed to both header painters as the custom draw hook.
			ISupportCustomDraw customDraw = viewInfo.View.Control;
			HorizontalHeaderPainter.DrawHeaders(cache, viewInfo.DateHeaders, customDraw);
			VerticalHeaderPainter.DrawHeaders(cache, viewInfo.ResourceHeaders, customDraw);
		}
		protected internal override void DrawCellContainers(GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			// Each container's cells are drawn with one shared painter, in the order of the view
			// info's collection.
			foreach (SchedulerViewCellContainer container in viewInfo.CellContainers)
				CellPainter.DrawCells(cache, container.Cells, viewInfo.View.Control);
		}
	}
	#endregion
	#region TimelineViewPainterUltraFlat
	public class TimelineViewPainterUltraFlat : TimelineViewPainter {
		public TimelineViewPainterUltraFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// This style leaves a one-pixel separator between the view and each scrollbar.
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
		protected override TimeIndicatorPainter CreateTimeIndicatorPainter() {
			return new TimeIndicatorUltraFlatPainter(IsRightToLeft);
		}
		protected internal override AppearanceDefaultInfo[] GetDefaultAppearances() {
			// Default appearances for this style are centred horizontally and aligned to the top.
			return ViewPainterAppearances.CreateUltraFlat(HorzAlignment.Center, VertAlignment.Top);
		}
	}
	#endregion
	#region GanttViewPainterUltraFlat
	/// <summary>The Gantt view is a timeline whose bars are joined by dependencies, so it is painted as one, its bars showing their percent complete.</summary>
	public class GanttViewPainterUltraFlat : TimelineViewPainterUltraFlat {
		public GanttViewPainterUltraFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Only the appointment painter changes; headers, buttons and the indicator stay those of
		/// the ultra flat timeline.
		/// </summary>
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			return new GanttViewAppointmentPainter(IsRightToLeft);
		}
	}
	#endregion
	#region GanttViewPainterWindowsXP
	public class GanttViewPainterWindowsXP : TimelineViewPainterWindowsXP {
		public GanttViewPainterWindowsXP(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			return new GanttViewAppointmentPainter(IsRightToLeft);
		}
	}
	#endregion
	#region GanttViewPainterOffice2003
	public class GanttViewPainterOffice2003 : TimelineViewPainterOffice2003 {
		public GanttViewPainterOffice2003(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			return new GanttViewAppointmentPainter(IsRightToLeft);
		}
	}
	#endregion
}
