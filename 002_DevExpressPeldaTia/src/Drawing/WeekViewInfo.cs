using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Internal;

namespace DevExpress.PeldaTia.Drawing {
	#region SingleWeekCellBase
	/// <summary>
	/// A day cell of a week: a header strip at its top shows its date (Header, made by
	/// CreateHeaderInstance with the cell header appearances), appointments go below it.
	/// </summary>
	public abstract class SingleWeekCellBase : SchedulerViewCellBase {
		readonly DayHeader header;
		protected SingleWeekCellBase(BaseHeaderAppearanceContainer headerAppearance, bool enhancedBorderCalculation) {
			header = CreateHeaderInstance(headerAppearance, enhancedBorderCalculation);
		}
		public DayHeader Header { get { return header; } }
		public DateTime Date { get { return Interval.Start.Date; } }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.Cell; } }
		public override TimeInterval Interval {
			get { return base.Interval; }
			set {
				base.Interval = value;
				header.Interval = value;
			}
		}
		/// <summary>The strip at the top of the cell that shows its date: the header's bounds.</summary>
		public Rectangle HeaderBounds { get { return header.Bounds; } set { header.Bounds = value; } }
		/// <summary>Where the cell's appointments go: below the date strip.</summary>
		public override Rectangle ContentBounds { get { return Rectangle.FromLTRB(Bounds.Left, HeaderBounds.Bottom, Bounds.Right, Bounds.Bottom); } }
		protected internal virtual DayHeader CreateHeaderInstance(BaseHeaderAppearance appearance, bool enhancedBorderCalculation) {
			return new DayHeader(appearance);
		}
		/// <summary>Sets the header's caption: the provider's format when it gives one, else the cell's own choice.</summary>
		protected internal abstract void SetHeaderCaption(HeaderCaptionFormatProviderBase provider, GraphicsCache cache);
	}
	#endregion
	#region HorizontalSingleWeekCell
	/// <summary>A day cell of a week laid out as a row of days.</summary>
	public class HorizontalSingleWeekCell : SingleWeekCellBase {
		public HorizontalSingleWeekCell(BaseHeaderAppearanceContainer headerAppearance, bool enhancedBorderCalculation) : base(headerAppearance, enhancedBorderCalculation) {
		}
		/// <summary>The day of the month, with the month's name on its first day.</summary>
		protected internal override void SetHeaderCaption(HeaderCaptionFormatProviderBase provider, GraphicsCache cache) {
			string format = provider != null ? provider.GetHorizontalWeekCellHeaderCaption(Header) : null;
			if (string.IsNullOrEmpty(format))
				format = Date.Day == 1 ? "{0:MMM d}" : "{0:%d}";
			Header.Caption = string.Format(DateTimeFormatHelper.PreferredDateTimeCulture, format, Date);
		}
	}
	#endregion
	#region SingleWeekViewInfo
	/// <summary>One week of one resource: its day cells, and the appointments laid across them.</summary>
	public class SingleWeekViewInfo : SchedulerViewCellContainer {
		public SingleWeekViewInfo(TimeInterval interval, Resource resource) : base(interval, resource) {
		}
		/// <summary>Where the week's resource stands among those shown: first, in the middle or last.</summary>
		public DevExpress.PeldaTia.Drawing.Internal.SchedulerItemLayoutPosition Position { get; set; }
	}
	#endregion
	#region WeekViewInfo
	/// <summary>
	/// The week view's layout (CalcVerticalWeeksLayout): per resource its week in two columns of
	/// day cells, each listing its day's appointments (see CellRunAppointmentLayout). The month and
	/// year views lay out through the base passes and the strategies of their factory helpers: a
	/// row of day-of-week headers (under resource headers when grouped by resource, resources side
	/// by side), then one row per week of day cells, the appointments laid over them by the month
	/// view's layout calculators, with more buttons where they do not all fit.
	/// </summary>
	public class WeekViewInfo : SchedulerViewInfoBase, ISupportWeekCells {
		WeekVisuallyContinuousCellsCalculatorHelper continuousCellsHelper;
		readonly SchedulerHeaderCollection weekDaysHeaders = new SchedulerHeaderCollection();
		readonly SchedulerHeaderPainter cellsLayoutPainter = new SchedulerHeaderUltraFlatPainter(false);
		BaseHeaderAppearanceContainer headerAppearance;
		/// <summary>The width of the resource headers that stand at the left of their weeks when grouped by date.</summary>
		public const int VerticalResourceHeaderWidth = 100;
		public WeekViewInfo(WeekView view) : base(view) {
		}
		public new WeekView View { get { return (WeekView)base.View; } }
		/// <summary>The height of one appointment line; in the month view within its options' AppointmentMinHeight and AppointmentMaxHeight.</summary>
		public int RowHeight {
			get {
				MonthView monthView = View as MonthView;
				if (monthView == null)
					return Font.Height + 4;
				return CellRunAppointmentLayout.LimitLineHeight(Font.Height + 4, monthView.AppointmentDisplayOptions.AppointmentMinHeight, monthView.AppointmentDisplayOptions.AppointmentMaxHeight);
			}
		}
		/// <summary>The height of the date strip at the top of each cell.</summary>
		public int CellHeaderHeight { get { return Font.Height + 2; } }
		/// <summary>What the layout made before giving anything bounds: the headers and the weeks (the year view, laid out through the base passes: the base's result).</summary>
		internal new WeekViewPreliminaryLayoutResult PreliminaryLayoutResult {
			get { return weekPreliminaryLayoutResult ?? base.PreliminaryLayoutResult as WeekViewPreliminaryLayoutResult; }
			private set { weekPreliminaryLayoutResult = value; }
		}
		WeekViewPreliminaryLayoutResult weekPreliminaryLayoutResult;
		protected internal override ViewInfoBasePreliminaryLayoutResult CreatePreliminaryLayoutResult() {
			return new WeekViewPreliminaryLayoutResult();
		}
		/// <summary>The height of a row of headers.</summary>
		internal int HeadersRowHeight { get { return HeaderHeight; } }
		/// <summary>The resources given weeks of their own: those the view shows (the empty resource when it is not grouped by resource).</summary>
		public ResourceBaseCollection VisibleResources { get { return new ResourceBaseCollection(GetLayoutResources()); } }
		/// <summary>The resources shown: the view's, or, grouped by date, every filtered resource (one under another).</summary>
		List<Resource> GetLayoutResources() {
			if (View.Control.InnerControl.GroupType == SchedulerGroupType.Date && View.FilteredResources.Count > 0)
				return View.FilteredResources.ToList();
			return View.GetVisibleResources();
		}
		/// <summary>The day-of-week headers the month view's day cells lie under.</summary>
		public SchedulerHeaderCollection WeekDaysHeaders { get { return weekDaysHeaders; } }
		/// <summary>The day-of-week headers of the resource.</summary>
		public SchedulerHeaderCollection GetResourceWeekDaysHeaders(Resource resource) {
			SchedulerHeaderCollection result = new SchedulerHeaderCollection();
			foreach (SchedulerHeader header in weekDaysHeaders)
				if (header.Resource == resource)
					result.Add(header);
			return result;
		}
		/// <summary>A day cell of the resource: a vertical one of the week view, or a horizontal one of a week row.</summary>
		internal SingleWeekCellBase CreateWeekCell(bool vertical, TimeInterval interval, Resource resource, SchedulerColorSchema colorSchema) {
			SingleWeekCellBase cell = vertical ? new VerticalSingleWeekCell(headerAppearance, false) : CreateCell(headerAppearance);
			cell.Interval = interval;
			cell.Resource = resource;
			cell.ColorSchema = colorSchema;
			cell.Header.Resource = resource;
			return cell;
		}
		/// <summary>
		/// The appointments of the months laid out (in the base passes: the year view's) are fetched
		/// anew from the storage, as the week and month layouts do, before they are laid out in lines.
		/// </summary>
		public override void CalcPreliminaryAppointments() {
			View.LayoutContext.Clear();
			View.LayoutContext.UpdateVisibleAppointmentsCache();
			base.CalcPreliminaryAppointments();
		}
		/// <summary>The final pass of the view infos that lay out through the base passes (the year view's): its steps.</summary>
		public override void CalcFinalLayout() {
			CalcFinalLayoutCore(MeasureCache);
		}
		/// <summary>
		/// The month and year views lay out through the base passes: the preliminary pass makes the
		/// weeks (months) of the cells calculator of the view's strategy and lays their
		/// appointments out in lines, the final pass (CalcFinalLayoutCore) gives them bounds. The
		/// week view lays itself out in CalcVerticalWeeksLayout.
		/// </summary>
		protected override void CalcLayoutCore(Rectangle bounds) {
			headerAppearance = new BaseHeaderAppearanceContainer(View.Appearance);
			if (View is MonthView) {
				// The control lays a view out again after a change (appointments among them), so
				// the preliminary pass is redone.
				if (PreliminaryLayoutResult != null)
					InvalidatePreliminaryLayout();
				// Grouped, the month view shows the control's resource categories that hold
				// resources (its strategies then lay out category headers or tabs).
				VisibleResourceCategories.Clear();
				if (View.ActualGroupType != SchedulerGroupType.None)
					VisibleResourceCategories.AddRange(View.Control.ResourceCategories.Where(c => c.Resources.Count > 0));
				base.CalcLayoutCore(bounds);
				return;
			}
			List<Resource> resources = GetLayoutResources();
			List<TimeInterval> days = View.InnerView.GetVisibleDays();
			weekDaysHeaders.Clear();
			PreliminaryLayoutResult = (WeekViewPreliminaryLayoutResult)CreatePreliminaryLayoutResult();
			CalcVerticalWeeksLayout(bounds, resources, days);
		}
		/// <summary>
		/// The month view's final pass: the headers of its strategy (resource headers over their
		/// day-of-week headers, or beside their weeks), then the weeks under the day-of-week
		/// headers, each cell's date strip, and the appointments of the preliminary pass laid
		/// over the cells, with more buttons where they do not all fit.
		/// </summary>
		protected internal override void CalcFinalLayoutCore(GraphicsCache cache) {
			if (Bounds.Width <= 0 || Bounds.Height <= 0)
				return;
			weekDaysHeaders.Clear();
			ExecuteHeadersLayoutCalculator(cache, Bounds);
			int cellsTop = weekDaysHeaders.Count > 0 ? weekDaysHeaders.Max(h => h.Bounds.Bottom) : Bounds.Top;
			ExecuteCellsLayoutCalculator(cache, Rectangle.FromLTRB(Bounds.Left, cellsTop, Bounds.Right, Math.Max(cellsTop, Bounds.Bottom)));
			foreach (SchedulerViewCellContainer week in CellContainers) {
				bool firstWeek = week is MonthSingleWeekViewInfo && ((MonthSingleWeekViewInfo)week).FirstVisible;
				for (int d = 0; d < week.Cells.Count; d++) {
					SingleWeekCellBase cell = (SingleWeekCellBase)week.Cells[d];
					cell.HeaderBounds = new Rectangle(cell.Bounds.Left, cell.Bounds.Top, cell.Bounds.Width, Math.Min(CellHeaderHeight, cell.Bounds.Height));
					cell.Header.Caption = cell.Date.Day == 1 || firstWeek && d == 0 ? cell.Date.ToString("MMM d", View.Control.Culture) : cell.Date.Day.ToString(View.Control.Culture);
				}
			}
			ClearCellContainerAppointments();
			ClearCellContainerMoreButtons();
			ExecuteNavigationButtonsLayoutCalculator(cache);
			ExecuteAppointmentLayoutCalculator(cache);
			ExecuteAreasFinalLayout();
		}
		/// <summary>
		/// The week view's layout: per resource (side by side, under their headers when grouped by
		/// resource) the week in two columns, its first three days on the left, the next two on the
		/// right above the last two, which share one slot (see WeekViewGroupCellsLayoutCalculator).
		/// Each cell shows its date at its top and lists the appointments of its day below it.
		/// </summary>
		void CalcVerticalWeeksLayout(Rectangle bounds, List<Resource> resources, List<TimeInterval> days) {
			int width = Math.Max(resources.Count * 2, bounds.Width);
			bool groupByResource = IsGroupedByResource(resources);
			bool groupByDate = IsGroupedByDate(resources);
			WeekViewGroupHeadersLayoutCalculator headersCalculator = groupByResource
				? new WeekViewGroupByResourceHeadersLayoutCalculator(MeasureCache, this, cellsLayoutPainter)
				: groupByDate ? new WeekViewGroupByDateHeadersLayoutCalculator(MeasureCache, this, cellsLayoutPainter)
				: new WeekViewGroupByNoneHeadersLayoutCalculator(MeasureCache, this, cellsLayoutPainter);
			headersCalculator.CalculatePreliminaryLayout();
			headersCalculator.CalcLayout(new Rectangle(bounds.Left, bounds.Top, width, bounds.Height));
			int top = bounds.Top + (groupByResource || groupByDate ? HeaderHeight : 0);
			int height = Math.Max(6, bounds.Bottom - top);
			WeekViewGroupCellsLayoutCalculator cellsCalculator = groupByResource
				? new WeekViewGroupByResourceCellsLayoutCalculator(MeasureCache, this, cellsLayoutPainter)
				: groupByDate ? new WeekViewGroupByDateCellsLayoutCalculator(MeasureCache, this, cellsLayoutPainter)
				: new WeekViewGroupByNoneCellsLayoutCalculator(MeasureCache, this, cellsLayoutPainter);
			cellsCalculator.CalculatePreliminaryLayout();
			cellsCalculator.CalcLayout(Rectangle.FromLTRB(bounds.Left, top, bounds.Left + width, top + height));
			AppointmentBaseCollection appointments = View.Control.InnerControl.GetAppointments(View.InnerView.GetVisibleInterval());
			TimeScale dayScale = new TimeScaleDay();
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				foreach (SchedulerViewCellContainer week in CellContainers) {
					foreach (SingleWeekCellBase cell in week.Cells) {
						cell.HeaderBounds = new Rectangle(cell.Bounds.Left, cell.Bounds.Top, cell.Bounds.Width, Math.Min(CellHeaderHeight, cell.Bounds.Height));
						cell.Header.TextBounds = Rectangle.Inflate(cell.HeaderBounds, -2, 0);
						cell.SetHeaderCaption(null, cache);
					}
					VisuallyContinuousCellsInfoCollection cellsInfos = week is HorizontalSingleWeekViewInfo ? CreateHorizontalWeekContinuousCells(week) : ContinuousCellsHelper.CreateVerticalWeekContinuousCells(week);
					foreach (VisuallyContinuousCellsInfo cellsInfo in cellsInfos)
						CellRunAppointmentLayout.Layout(this, cellsInfo, appointments, dayScale, RowHeight);
				}
			}
		}
		/// <summary>The painter the weeks' cells are laid out with: the date header painter of the view's week painter (the year view's month painter as it is).</summary>
		protected internal override ViewPainterBase CellsLayoutPainter {
			get {
				SingleWeekPainter weekPainter = base.CellsLayoutPainter as SingleWeekPainter;
				return weekPainter != null ? weekPainter.HeaderPainter : base.CellsLayoutPainter;
			}
		}
		/// <summary>Splits a week row into the runs of cells appointments are laid across.</summary>
		internal WeekVisuallyContinuousCellsCalculatorHelper ContinuousCellsHelper {
			get {
				if (continuousCellsHelper == null)
					continuousCellsHelper = new WeekVisuallyContinuousCellsCalculatorHelper(this);
				return continuousCellsHelper;
			}
		}
		VisuallyContinuousCellsInfoCollection CreateHorizontalWeekContinuousCells(SchedulerViewCellContainer week) {
			if (CompressWeekend)
				return ContinuousCellsHelper.CreateHorizontalWeekCompressWeekendContinuousCells(week);
			return ContinuousCellsHelper.CreateHorizontalWeekContinuousCells(week);
		}
		/// <summary>Disposes the day-of-week headers; views without them do nothing.</summary>
		protected internal virtual void DisposeWeekDaysHeaders() {
			weekDaysHeaders.Clear();
		}
		#region ISupportWeekCells
		/// <summary>Whether Saturday and Sunday share one cell; the views here give each day its own.</summary>
		public virtual bool CompressWeekend { get { return false; } }
		DayOfWeek? firstDayOfWeek;
		/// <summary>The day weeks start on: the control's, unless the view set its own (the year view copies the control's).</summary>
		public DayOfWeek FirstDayOfWeek { get { return firstDayOfWeek ?? View.Control.FirstDayOfWeek; } set { firstDayOfWeek = value; } }
		/// <summary>Whether the weekend days are shown; the view's option.</summary>
		public virtual bool ShowWeekend { get { return View.ShowWeekend; } }
		WeekViewAppearance ISupportWeekCells.PaintAppearance { get { return View.Appearance; } }
		/// <summary>The caption formats of the control's header caption service (the default one gives none, so cells use their own).</summary>
		public virtual HeaderCaptionFormatProviderBase GetCaptionFormatProvider() {
			return new HeaderCaptionFormatProvider(View.Control.GetService<DevExpress.PeldaTia.Services.IHeaderCaptionService>());
		}
		/// <summary>Whether a cell is laid out but its appointments are not shown in it; every cell shows them here.</summary>
		public virtual bool ShouldHideCellContent(SchedulerViewCellBase cell) {
			return false;
		}
		/// <summary>Whether borders are worked out the skins' enhanced way; the view's painter says.</summary>
		public bool EnhancedBorderCalculation { get { return Painter != null && Painter.EnhancedBorderCalculation; } }
		/// <summary>Whether headers leave out the resources' colours.</summary>
		public bool DisableColorSchemeFormHeaders { get { return false; } }
		#endregion
		/// <summary>How the month view shades its cells; the week view does not.</summary>
		internal virtual TimeCellHighlightMode TimeCellHighlightMode {
			get {
				MonthView monthView = View as MonthView;
				return monthView != null ? monthView.TimeCellHighlightMode : TimeCellHighlightMode.None;
			}
		}
		protected internal override AppointmentContentLayoutCalculator CreateAppointmentContentLayoutCalculator() {
			return new WeekViewAppointmentContentLayoutCalculator(this, LayoutAppointmentPainter);
		}
		HorizontalSingleWeekCell CreateCell(BaseHeaderAppearanceContainer headerAppearance) {
			if (View is MonthView)
				return new MonthSingleWeekCell(headerAppearance, false, TimeCellHighlightMode);
			return new HorizontalSingleWeekCell(headerAppearance, false);
		}
		bool IsGroupedByResource(List<Resource> resources) {
			return View.Control.InnerControl.GroupType == SchedulerGroupType.Resource && !(resources.Count == 1 && Object.Equals(resources[0].Id, EmptyResourceId.Id));
		}
		/// <summary>Grouped by date: the resources' weeks one under another, each beside its header.</summary>
		bool IsGroupedByDate(List<Resource> resources) {
			return View.Control.InnerControl.GroupType == SchedulerGroupType.Date && !(resources.Count == 1 && Object.Equals(resources[0].Id, EmptyResourceId.Id));
		}
		public override void Paint(GraphicsCache cache) {
			base.Paint(cache);
			foreach (SchedulerViewCellContainer week in CellContainers)
				foreach (SingleWeekCellBase cell in week.Cells.OfType<SingleWeekCellBase>()) {
					DrawText(cache, cell.Header.Caption, View.Appearance.HeaderCaption, cell.HeaderBounds, StringAlignment.Far);
				}
		}
	}
	#endregion
}
