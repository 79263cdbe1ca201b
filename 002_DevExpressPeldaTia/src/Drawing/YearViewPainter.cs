/*
 * Paints a scheduler year view: month headers, week-day headers, corner headers, month blocks with
 * their time regions, and appointments. YearViewPainter is abstract; YearViewPainterFlat and
 * YearViewPainterOffice2003 supply the style's header and navigation button painters and its
 * default appearances. Initialize must run before drawing, because it creates the single-month
 * painter and the week and month header painters and copies ScaleDPI onto each. HideSelection
 * reaches into the single-month painter, so it needs Initialize to have run first.
 */
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Native;
namespace DevExpress.PeldaTia.Drawing {
	public abstract class YearViewPainter : ViewPainter {
		protected YearViewPainter(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		/// <summary>
		/// Selection hiding is passed on to the single-month cell and header painters that the
		/// month blocks are drawn with.
		/// </summary>
		public override bool HideSelection {
			get { return base.HideSelection; }
			set {
				base.HideSelection = value;
				// HorizontalSingleMonthPainter is null until Initialize runs, so setting this
				// property earlier throws NullReferenceException.
				HorizontalSingleMonthPainter.CellPainter.HideSelection = value;
				HorizontalSingleMonthPainter.HeaderPainter.HideSelection = value;
			}
		}
		protected internal SingleMonthPainter HorizontalSingleMonthPainter { get; private set; }
		protected internal SchedulerHeaderPainter HorizontalWeekHeaderPainter { get; private set; }
		protected internal SchedulerHeaderPainter HorizontalMonthHeaderPainter { get; private set; }
		public override void Initialize() {
			// The base runs first because CreateHorizontalSingleMonthPainter reads
			// this.HorizontalHeaderPainter when it wraps that painter.
			base.Initialize();
			HorizontalSingleMonthPainter = CreateHorizontalSingleMonthPainter();
			// Each sub-painter receives this painter's ScaleDPI as it stands at Initialize.
			HorizontalSingleMonthPainter.ScaleDPI = this.ScaleDPI;
			HorizontalWeekHeaderPainter = CreateHorizontalWeekHeaderPainter();
			HorizontalWeekHeaderPainter.ScaleDPI = this.ScaleDPI;
			HorizontalMonthHeaderPainter = CreateHorizontalMonthHeaderPainter();
			HorizontalMonthHeaderPainter.ScaleDPI = this.ScaleDPI;
		}
		public override void DrawHeaders(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			YearViewInfo viewInfoYearView = (YearViewInfo)viewInfo;
			DevExpress.PeldaTia.SchedulerControl control = viewInfo.View.Control;
			// Month headers are drawn first, then week-day headers, then the corner cells; where
			// areas overlap, later groups paint on top.
			this.HorizontalMonthHeaderPainter.DrawHeaders(cache, viewInfoYearView.MonthHeaders, control);
			this.HorizontalWeekHeaderPainter.DrawHeaders(cache, viewInfoYearView.WeekDaysHeaders, control);
			// Corner cells use the general horizontal header painter rather than the month or week
			// header painter.
			this.HorizontalHeaderPainter.DrawHeaders(cache, viewInfoYearView.Corners, control);
		}
		protected internal override void DrawCellContainers(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			// In appointments-only mode, the month blocks and their time regions are skipped.
			if (viewInfo.View.DrawOnlyAppointments)
				return;
			YearViewInfo info = (YearViewInfo)viewInfo;
			// Month blocks come from CellContainers and are drawn with the horizontal single-month
			// painter.
			DrawMonths(cache, viewInfo, viewInfo.CellContainers, this.HorizontalSingleMonthPainter, viewInfo.View.Control);
		}
		protected internal override void DrawAppointments(DevExpress.Utils.Drawing.GraphicsCache cache, SchedulerViewInfoBase viewInfo) {
			WeekViewInfo infoTimeline = (WeekViewInfo)viewInfo;
			// Appointments are drawn across the view's scroll containers with the painter created
			// by CreateAppointmentPainter.
			this.AppointmentPainter.DrawAppointments(cache, viewInfo, viewInfo.GetScrollContainers());
		}
		protected internal override AppointmentPainter CreateAppointmentPainter() {
			// Year-view appointments use a TimelineAppointmentPainter with this painter's
			// direction.
			return new TimelineAppointmentPainter(IsRightToLeft);
		}
		protected internal override ViewPainterBase SelectCellsLayoutPainter() {
			// The single-month painter draws the cells, so it is returned as this view's cell
			// layout painter.
			return HorizontalSingleMonthPainter;
		}
		protected virtual SingleMonthPainter CreateHorizontalSingleMonthPainter() {
			// Month cell headers wrap HorizontalHeaderPainter, so they take padding, font weight
			// and fore colours from it. The wrapper gets ScaleDPI here because Initialize only
			// scales the month painter that is returned.
			HorizontalSingleMonthHeaderPainter wrappedHeaderPainter = new HorizontalSingleMonthHeaderPainter(IsRightToLeft, this.HorizontalHeaderPainter);
			wrappedHeaderPainter.ScaleDPI = this.ScaleDPI;
			return new SingleMonthPainter(IsRightToLeft, wrappedHeaderPainter);
		}
		protected virtual SchedulerHeaderPainter CreateHorizontalWeekHeaderPainter() {
			// In the Flat and Office2003 subclasses each call returns a new instance, so week-day
			// headers and month headers do not share a painter with HorizontalHeaderPainter.
			return CreateHorizontalHeaderPainter();
		}
		protected virtual SchedulerHeaderPainter CreateHorizontalMonthHeaderPainter() {
			return CreateHorizontalHeaderPainter();
		}
		protected virtual void DrawMonths(GraphicsCache cache, SchedulerViewInfoBase viewInfo, SchedulerViewCellContainerCollection months, SingleMonthPainter painter, DevExpress.PeldaTia.SchedulerControl control) {
			// A null collection draws nothing.
			if (months == null)
				return;
			int count = months.Count;
			for (int i = 0; i < count; i++) {
				SingleMonthViewInfo monthViewInfo = (SingleMonthViewInfo)months[i];
				painter.Draw(cache, monthViewInfo, control);
				// A month's time regions are painted right after its cells, on top of them.
				DrawTimeRegionForContainer(cache, monthViewInfo, viewInfo.TimeRegionSchemes, viewInfo.CustomDrawProvider);
			}
		}
		void DrawTimeRegionForContainer(GraphicsCache cache, SingleMonthViewInfo monthViewInfo,
			System.Collections.Generic.IList<TimeRegionScheme> timeRegionSchemes, ISupportCustomDraw customDrawProvider) {
			// A new brush cache and region painter are built for each month, so brushes are not
			// shared between months. The region painter is given false as its right-to-left flag
			// whatever IsRightToLeft holds.
			TimeRegionBrushCache brushCache = new TimeRegionBrushCache(timeRegionSchemes);
			SimpleTimeRegionPainter timeRegionPainter = new SimpleTimeRegionPainter(false);
			// Each region is drawn against the bounds of the whole month block.
			monthViewInfo.TimeRegions.ForEach(timeRegion => timeRegionPainter.Draw(cache, timeRegion, monthViewInfo.Bounds, brushCache, customDrawProvider));
		}
	}
	/// <summary>
	/// Flat style: flat header, vertical header and navigation button painters.
	/// </summary>
	public class YearViewPainterFlat : YearViewPainter {
		public YearViewPainterFlat(bool isRightToLeft)
			: base(isRightToLeft) {
		}
		protected internal override SchedulerHeaderPainter CreateHorizontalHeaderPainter() {
			return new SchedulerHeaderFlatPainter(IsRightToLeft);
		}
		protected internal override SchedulerHeaderPainter CreateVerticalHeaderPainter() {
			return new SchedulerHeaderVerticalFlatPainter(IsRightToLeft);
		}
		protected internal override NavigationButtonPainter CreateNavigationButtonPainter() {
			return new NavigationButtonFlatPainter(IsRightToLeft);
		}
		/// <summary>
		/// Month and week header captions use system control colours, centred both ways. General
		/// headers are centred, while selection and cell headers are aligned Far.
		/// </summary>
		protected internal override DevExpress.Utils.AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new DevExpress.Utils.AppearanceDefaultInfo[] {
				new DevExpress.Utils.AppearanceDefaultInfo("MonthHeaderCaption", new DevExpress.Utils.AppearanceDefault(System.Drawing.SystemColors.ControlText, System.Drawing.SystemColors.Control, System.Drawing.Color.Transparent, System.Drawing.SystemColors.Control, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center)),
				new DevExpress.Utils.AppearanceDefaultInfo("WeekHeaderCaption", new DevExpress.Utils.AppearanceDefault(System.Drawing.SystemColors.ControlText, System.Drawing.SystemColors.Control, System.Drawing.Color.Transparent, System.Drawing.SystemColors.Control, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center)),
				HeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
				HeaderAppearanceFlatHelper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceFlatHelper.CreateSelectionAppearance(DevExpress.Utils.HorzAlignment.Far),
				HeaderAppearanceFlatHelper.CreateHeaderSelectionAppearance(DevExpress.Utils.HorzAlignment.Far),
				HeaderAppearanceFlatHelper.CreateHeaderAlternateSelectionAppearance(DevExpress.Utils.HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateHeaderCaptionLineAppearance(),
				CellHeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Far),
				CellHeaderAppearanceFlatHelper.CreateAlternateHeaderCaptionLineAppearance(),					
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(DevExpress.Utils.VertAlignment.Default),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonFlatAppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateFlatAppearance(),
				MoreButtonAppearanceHelper.CreateFlatAppearanceHovered() };
		}
	}
	/// <summary>
	/// Office 2003 style: Office 2003 header, vertical header and navigation button painters.
	/// </summary>
	public class YearViewPainterOffice2003 : YearViewPainter {
		public YearViewPainterOffice2003(bool isRightToLeft)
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
		/// <summary>
		/// Month and week header captions use a vertical gradient mode, with two colours made by
		/// lightening the Office 2003 border colours through ControlPaint.LightLight. All other
		/// defaults come from the Office 2003 helpers.
		/// </summary>
		protected internal override DevExpress.Utils.AppearanceDefaultInfo[] GetDefaultAppearances() {
			return new DevExpress.Utils.AppearanceDefaultInfo[] {
				new DevExpress.Utils.AppearanceDefaultInfo("MonthHeaderCaption", 
					new DevExpress.Utils.AppearanceDefault(System.Drawing.SystemColors.ControlText, 
					System.Windows.Forms.ControlPaint.LightLight(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.ControllBorder2]),
					System.Drawing.Color.Transparent,
					System.Windows.Forms.ControlPaint.LightLight(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.ControllBorder1]),
					System.Drawing.Drawing2D.LinearGradientMode.Vertical, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center)),
				new DevExpress.Utils.AppearanceDefaultInfo("WeekHeaderCaption", 
					new DevExpress.Utils.AppearanceDefault(System.Drawing.SystemColors.ControlText, 
					System.Windows.Forms.ControlPaint.LightLight(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.ControllBorder2]),
					System.Drawing.Color.Transparent,
					System.Windows.Forms.ControlPaint.LightLight(DevExpress.Utils.Drawing.Office2003Colors.Default[DevExpress.Utils.Drawing.Office2003Color.ControllBorder1]),
					System.Drawing.Drawing2D.LinearGradientMode.Vertical, DevExpress.Utils.HorzAlignment.Center, DevExpress.Utils.VertAlignment.Center)),
				HeaderAppearanceOffice2003Helper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
				HeaderAppearanceOffice2003Helper.CreateHeaderCaptionLineAppearance(),
				HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
				HeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionLineAppearance(),
				HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Center),
				HeaderAppearanceOffice2003Helper.CreateResourceHeaderCaptionLineAppearance(),
				HeaderAppearanceOffice2003Helper.CreateSelectionAppearance(DevExpress.Utils.HorzAlignment.Far),
				HeaderAppearanceOffice2003Helper.CreateHeaderSelectionAppearance(DevExpress.Utils.HorzAlignment.Far),
				HeaderAppearanceOffice2003Helper.CreateHeaderAlternateSelectionAppearance(DevExpress.Utils.HorzAlignment.Far),
				CellHeaderAppearanceOffice2003Helper.CreateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Far),
				CellHeaderAppearanceOffice2003Helper.CreateHeaderCaptionLineAppearance(),
				CellHeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionAppearance(DevExpress.Utils.HorzAlignment.Far),
				CellHeaderAppearanceOffice2003Helper.CreateAlternateHeaderCaptionLineAppearance(),					
				AppointmentDefaultAppearancesHelper.CreateAppointmentAppearance(DevExpress.Utils.VertAlignment.Default),
				NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonAppearance(),
				NavigationButtonOffice2003AppearancesHelper.CreateNavigationButtonDisabledAppearance(),
				MoreButtonAppearanceHelper.CreateOffice2003Appearance(),
				MoreButtonAppearanceHelper.CreateOffice2003AppearanceHovered() };
		}
	}
}
