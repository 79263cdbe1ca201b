using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;

namespace DevExpress.PeldaTia.Drawing {
	#region DayViewInfo
	/// <summary>
	/// The day view's layout: a time ruler at the left, a header row of resources (grouped by
	/// resource) and of days, an all-day area for appointments of a day or longer, and a column of
	/// time cells per day and resource, starting at the view's top row time. Appointments are placed
	/// by time; overlapping ones share their column side by side. Columns whose appointments lie
	/// outside the visible rows get a more button at the top or bottom. Headers are laid out by
	/// their own content calculators; headers, cells, appointments (with their text items), more
	/// buttons and the time indicator are drawn by their painters.
	/// </summary>
	public class DayViewInfo : SchedulerViewInfoBase {
		public const int TimeRulerWidth = 60;
		public const int MoreButtonSize = 10;
		static readonly Color TodayHeaderColor = Color.FromArgb(250, 227, 170);
		readonly MoreButtonCollection scrollMoreButtons = new MoreButtonCollection();
		readonly AppointmentStatusViewInfoCollection allDayAppointmentsStatuses = new AppointmentStatusViewInfoCollection();
		readonly SchedulerHeaderPainter headerPainter = new SchedulerHeaderUltraFlatPainter(false);
		readonly DayViewColumnPainter columnPainter = new DayViewColumnPainter(false);
		readonly List<AllDayAreaCell> allDayAreaCells = new List<AllDayAreaCell>();
		readonly DayViewDispatchAppointmentPainter appointmentPainter = new DayViewDispatchAppointmentPainter(false, new AppointmentPainter(false), new AppointmentPainter(false));
		readonly MoreButtonPainter moreButtonPainter = new MoreButtonPainter(false);
		readonly TimeIndicatorPainter timeIndicatorPainter = new TimeIndicatorPainter(false);
		readonly TimeRulerPainter timeRulerPainter = new TimeRulerPainter(false);
		readonly TimeRuler timeRuler = new TimeRuler();
		BaseHeaderAppearance headerAppearance;
		public DayViewInfo(DayView view) : base(view) {
		}
		public new DayView View { get { return (DayView)base.View; } }
		public Rectangle AllDayAreaBounds { get; private set; }
		/// <summary>The container of the all-day area's boxes, which scrolls them where they are more than the area shows; AllDayAreaScrollContainer.Empty where the area is hidden.</summary>
		public AllDayAreaScrollContainer AllDayAreaScrollContainer { get; private set; } = AllDayAreaScrollContainer.Empty;
		/// <summary>What scrolls the view's resources pixel by pixel, across the all-day area too; null where they scroll by whole columns.</summary>
		internal DevExpress.PeldaTia.Drawing.Internal.IPerPixelScrollInfo PerPixelScrollInfo { get { return ResourcePerPixelScrollManager as DevExpress.PeldaTia.Drawing.Internal.IPerPixelScrollInfo; } }
		public Rectangle TimeRulerBounds { get; private set; }
		readonly DayViewCellsPreliminaryLayoutResult cellsPreliminaryLayoutResult = new DayViewCellsPreliminaryLayoutResult();
		/// <summary>Where the rows of time cells were laid out.</summary>
		public DayViewCellsPreliminaryLayoutResult CellsPreliminaryLayoutResult { get { return cellsPreliminaryLayoutResult; } }
		/// <summary>The strip between the time ruler at the left and the cells.</summary>
		public Rectangle GapBetweenLeftTimeRulerAndCellsAreaBounds { get { return Rectangle.FromLTRB(TimeRulerBounds.Right, CellContainerBounds.Top, Math.Max(TimeRulerBounds.Right, CellContainerBounds.Left), CellContainerBounds.Bottom); } }
		/// <summary>The first time ruler on the side given: the view's one ruler stands at the left.</summary>
		public TimeRulerViewInfo GetFirstTimeRuler(TimeRulerHorizontalAlignment alignment) {
			return alignment == TimeRulerHorizontalAlignment.Left ? TimeRulerViewInfo : null;
		}
		/// <summary>Whether each column gets its own more buttons; the view's option.</summary>
		public bool ShowMoreButtonsOnEachColumn { get { return View.ShowMoreButtonsOnEachColumn; } }
		/// <summary>Where the columns of time cells lie: under the headers and the all-day area, beside the time ruler.</summary>
		public Rectangle CellContainerBounds { get; private set; }
		/// <summary>Whether a date-time scroll bar shows beside the time cells; the rows move through TopRowTime, with no bar of the view's own.</summary>
		public bool DateTimeScrollBarVisible { get { return false; } }
		public int RowHeight { get { return Font.Height + 6; } }
		/// <summary>The height no row of time cells is made lower than: all rows are RowHeight high.</summary>
		internal int MinRowHeight { get { return RowHeight; } }
		/// <summary>The day view's painter in the control's paint style.</summary>
		public new DayViewPainter Painter { get { return (DayViewPainter)base.Painter; } }
		/// <summary>The height of the header rows, as the headers' layout measured their captions.</summary>
		public int ActualHeaderHeight { get; internal set; }
		/// <summary>Appointments of a day or longer, drawn across the all-day area.</summary>
		public AppointmentViewInfoCollection AllDayAppointmentViewInfos { get { return AllDayAreaScrollContainer.AppointmentViewInfos; } }
		/// <summary>The buttons that scroll the all-day area to its boxes out of sight.</summary>
		public MoreButtonCollection ScrollMoreButtons { get { return scrollMoreButtons; } }
		/// <summary>The all-day area scrolls over all its lines.</summary>
		internal void UpdateContainerScrollBars() {
			double[] bottoms = AllDayAreaScrollContainer.MaxAppointmentPositionByCells;
			int content = bottoms.Length == 0 ? 0 : (int)Math.Ceiling(bottoms.Max());
			AllDayAreaScrollContainer.ScrollController.SetScrollRange(Math.Max(AllDayAreaBounds.Height, content), AllDayAreaBounds.Height);
		}
		/// <summary>The statuses of the all-day appointments, each on the status line of a column it covers, over the time in sight it takes.</summary>
		public AppointmentStatusViewInfoCollection AllDayAppointmentsStatuses { get { return allDayAppointmentsStatuses; } }
		/// <summary>The headers of the days shown.</summary>
		public SchedulerHeaderCollection DayHeaders { get { return DateHeaders; } }
		/// <summary>The line and circle marking the current time, where it is in sight; null otherwise.</summary>
		public TimeIndicatorViewInfo TimeIndicator { get; private set; }
		/// <summary>The times of the rows in sight, from the top row time on.</summary>
		public TimeSpan FirstVisibleTime { get; private set; }
		public TimeSpan LastVisibleTime { get; private set; }
		public SchedulerHeaderPainter HeaderPainter { get { return headerPainter; } }
		public DayViewColumnPainter ColumnPainter { get { return columnPainter; } }
		public TimeCellPainter CellPainter { get { return columnPainter.CellPainter; } }
		/// <summary>Draws the all-day area's boxes with one painter and the time cells' with another.</summary>
		public DayViewDispatchAppointmentPainter AppointmentPainter { get { return appointmentPainter; } }
		public MoreButtonPainter MoreButtonPainter { get { return moreButtonPainter; } }
		public TimeIndicatorPainter TimeIndicatorPainter { get { return timeIndicatorPainter; } }
		public TimeRulerPainter TimeRulerPainter { get { return timeRulerPainter; } }
		/// <summary>The ruler whose settings the time ruler is laid out with.</summary>
		public TimeRuler TimeRuler { get { return timeRuler; } }
		/// <summary>The laid-out time ruler beside the rows in sight.</summary>
		public TimeRulerViewInfo TimeRulerViewInfo { get; private set; }
		ISupportCustomDraw CustomDrawProvider { get { return View.Control; } }
		/// <summary>A cache on a bitmap, for measuring texts while laying out.</summary>
		static void Measure(Action<GraphicsCache> measure) {
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics))
				measure(cache);
		}
		/// <summary>What the preliminary pass found: the columns, and the all-day area's container.</summary>
		protected internal new DayViewPreliminaryLayoutResult PreliminaryLayoutResult { get { return (DayViewPreliminaryLayoutResult)base.PreliminaryLayoutResult; } }
		protected internal override ViewInfoBasePreliminaryLayoutResult CreatePreliminaryLayoutResult() {
			return new DayViewPreliminaryLayoutResult();
		}
		/// <summary>
		/// Lays the view out through the base passes, the preliminary one made anew each time (the
		/// control lays a view out again after every change): the headers, the all-day area and the
		/// columns of time cells in sight; the appointments of the columns placed in lanes by the day
		/// view's preliminary calculator; then the final calculator gives them their bounds.
		/// </summary>
		protected override void CalcLayoutCore(Rectangle bounds) {
			scrollMoreButtons.Clear();
			allDayAppointmentsStatuses.Clear();
			allDayAreaCells.Clear();
			TimeIndicator = null;
			TimeRulerViewInfo = null;
			headerAppearance = CreateHeaderAppearance();
			InvalidatePreliminaryLayout();
			base.CalcLayoutCore(bounds);
		}
		protected internal override void CalcPreliminaryLayout() {
			PreliminaryLayoutResult.CellContainers.Clear();
			Measure(cache => CalcLayoutCore(cache, Bounds));
		}
		/// <summary>The appointments of the columns in sight, fetched anew through the view's layout context, placed in lanes.</summary>
		protected override void CalculateAppointmentsPreliminaryLayout(GraphicsCache cache) {
			View.LayoutContext.Clear();
			View.LayoutContext.UpdateVisibleAppointmentsCache();
			PreliminaryLayoutResult.AppointmentLayoutInfoCollections.AddRange(new DayViewAppointmentPreliminaryLayoutCalculator(this).CalculatePreliminaryLayout());
			// The calculator fills its lines on the view's threads; the final pass reads them at
			// once, so they are waited for.
			View.ThreadManager.WaitForAllThreads();
		}
		/// <summary>
		/// The columns become the view's; the final calculator gives their appointments bounds and
		/// content; columns whose appointments lie out of sight get their more buttons; then the
		/// all-day statuses, the time ruler and the time indicator.
		/// </summary>
		public override void CalcFinalLayout() {
			CellContainers.AddRange(PreliminaryLayoutResult.CellContainers);
			Measure(cache => {
				ExecuteAppointmentLayoutCalculatorCore(cache);
				AppointmentBaseCollection appointments = View.Control.InnerControl.GetAppointments(View.InnerView.GetVisibleInterval());
				foreach (DayViewColumn column in CellContainers.OfType<DayViewColumn>())
					CreateMoreButtons(column, appointments);
				CalculateTimeRuler(cache, VisibleIntervals.Start + FirstVisibleTime, visibleRowCount);
				CalculateTimeIndicator(cache);
			});
		}
		protected internal override void ExecuteAppointmentLayoutCalculatorCore(GraphicsCache cache) {
			new DayViewAppointmentFinalLayoutCalculator(this, cache).CalculateLayout();
			if (AllDayAreaScrollContainer != AllDayAreaScrollContainer.Empty)
				CreateAllDayAppointmentFinalLayoutCalculator(cache).CalculateLayout();
		}
		DayViewAllDayAppointmentFinalLayoutCalculator CreateAllDayAppointmentFinalLayoutCalculator(GraphicsCache cache) {
			if (AppointmentAutoHeight)
				return new DayViewAllDayAppointmentAutoHeightFinalLayoutCalculator(this, cache);
			return new DayViewAllDayAppointmentFinalLayoutCalculator(this, cache);
		}
		int visibleRowCount;
		void CalcLayoutCore(GraphicsCache cache, Rectangle bounds) {
			List<Resource> resources = View.GetVisibleResources();
			List<TimeInterval> days = View.InnerView.GetVisibleDays();
			int top = bounds.Top;
			int columnsLeft = bounds.Left + TimeRulerWidth;
			int columnCount = Math.Max(1, resources.Count * days.Count);
			int columnsWidth = Math.Max(columnCount, bounds.Right - columnsLeft);
			bool groupByResource = View.Control.InnerControl.GroupType == SchedulerGroupType.Resource && !(resources.Count == 1 && Object.Equals(resources[0].Id, EmptyResourceId.Id));
			// The headers come from the headers calculator of the view's grouping (the work-week
			// view's own ones for it): a row of day headers, under a row of resource headers when
			// grouped by resource.
			DayViewGroupHeadersLayoutCalculator headersCalculator = CreateHeadersLayoutCalculator(cache, groupByResource);
			headersCalculator.CalculatePreliminaryLayout();
			headersCalculator.CalcLayout(new Rectangle(columnsLeft, top, columnsWidth, bounds.Height));
			top += (groupByResource ? 2 : 1) * ActualHeaderHeight;
			int allDayHeight = 0;
			AllDayAreaScrollContainer = AllDayAreaScrollContainer.Empty;
			if (View.ShowAllDayArea) {
				AllDayAreaScrollContainer = new AllDayAreaScrollContainer(this) { IsRightToLeft = View.Control.IsRightToLeft, Interval = new TimeInterval(days[0].Start, days[days.Count - 1].End) { AllDay = true } };
				PreliminaryLayoutResult.AllDayAreaScrollContainer = AllDayAreaScrollContainer;
				allDayHeight = LayoutAllDayArea(cache, resources, days, columnsLeft, columnsWidth, columnCount, top);
				AllDayAreaBounds = new Rectangle(columnsLeft, top, columnsWidth, allDayHeight);
				AllDayAreaScrollContainer.Bounds = AllDayAreaBounds;
				AllDayAreaScrollContainer.ScrollController.SetScrollRange(allDayHeight, allDayHeight);
			}
			PreliminaryLayoutResult.AllDayAreaScrollContainer = AllDayAreaScrollContainer;
			top += allDayHeight;
			int rowCount = Math.Max(1, (bounds.Bottom - top) / RowHeight);
			TimeSpan scale = View.TimeScale;
			TimeSpan firstTime = View.TopRowTime;
			int visibleRows = Math.Min(rowCount, (int)Math.Ceiling((View.VisibleTime.End - firstTime).Ticks / (double)scale.Ticks));
			visibleRows = Math.Max(visibleRows, 0);
			visibleRowCount = visibleRows;
			FirstVisibleTime = firstTime;
			LastVisibleTime = firstTime + TimeSpan.FromTicks(scale.Ticks * visibleRows);
			if (LastVisibleTime > View.VisibleTime.End)
				LastVisibleTime = View.VisibleTime.End;
			TimeRulerBounds = new Rectangle(bounds.Left, top, TimeRulerWidth, visibleRows * RowHeight);
			CellContainerBounds = new Rectangle(columnsLeft, top, columnsWidth, visibleRows * RowHeight);
			CellsPreliminaryLayoutResult.RowsBounds = CellContainerBounds;
			for (int r = 0; r < resources.Count; r++) {
				SchedulerColorSchema schema = View.GetResourceColorSchema(resources[r], r);
				for (int d = 0; d < days.Count; d++) {
					int index = r * days.Count + d;
					int left = ColumnLeft(columnsLeft, columnsWidth, columnCount, index);
					int width = ColumnLeft(columnsLeft, columnsWidth, columnCount, index + 1) - left;
					DayViewColumn column = new DayViewColumn(days[d], resources[r]);
					column.ActualInterval = View.VisibleTime.ToTimeInterval(days[d].Start);
					column.Bounds = new Rectangle(left, top, width, visibleRows * RowHeight);
					column.ColorSchema = schema;
					column.StatusLineBounds = new Rectangle(left, top, Math.Min(width, ColumnPainter.StatusLineWidth), column.Bounds.Height);
					if (index < allDayAreaCells.Count)
						column.AllDayAreaCell = InitializeAllDayAreaCell(allDayAreaCells[index], schema);
					for (int i = 0; i < visibleRows; i++) {
						DateTime start = days[d].Start + firstTime + TimeSpan.FromTicks(scale.Ticks * i);
						TimeCell cell = new TimeCell(new TimeInterval(start, scale), resources[r]);
						cell.Bounds = new Rectangle(left, top + i * RowHeight, width, RowHeight);
						cell.ColorSchema = schema;
						cell.IsWorkTime = start.TimeOfDay >= View.WorkTime.Start && start.TimeOfDay < View.WorkTime.End && View.Control.WorkDays.IsWorkDay(start);
						InitializeCell(cell, schema);
						column.Cells.Add(cell);
					}
					// The column shows the appointments of its cells in sight, not of its whole day.
					column.IntervalResources[0] = new IntervalResource(column.VisibleInterval, column.Resource);
					PreliminaryLayoutResult.CellContainers.Add(column);
				}
			}
		}
		static int ColumnLeft(int left, int width, int count, int index) {
			return left + (int)((long)width * index / count);
		}
		int TimeToY(DayViewColumn column, DateTime time) {
			TimeSpan fromTop = time - (column.Interval.Start + FirstVisibleTime);
			return column.Bounds.Top + (int)Math.Round(fromTop.Ticks * (double)RowHeight / View.TimeScale.Ticks);
		}
		#region Headers
		/// <summary>
		/// The view's header appearances, with the control's font and plain colours for what they
		/// leave unset (the current day's header in a warm colour).
		/// </summary>
		BaseHeaderAppearance CreateHeaderAppearance() {
			BaseViewAppearance viewAppearance = View.Appearance;
			BaseHeaderAppearance result = new BaseHeaderAppearance();
			Assign(result.HeaderCaption, viewAppearance.HeaderCaption, new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark, Font) { HAlignment = HorzAlignment.Center });
			Assign(result.AlternateHeaderCaption, viewAppearance.AlternateHeaderCaption, new AppearanceDefault(SystemColors.ControlText, TodayHeaderColor, SystemColors.ControlDark, Font) { HAlignment = HorzAlignment.Center });
			Assign(result.HeaderCaptionLine, viewAppearance.HeaderCaptionLine, new AppearanceDefault(SystemColors.ControlDark, SystemColors.ControlDark));
			Assign(result.AlternateHeaderCaptionLine, viewAppearance.AlternateHeaderCaptionLine, new AppearanceDefault(SystemColors.ControlDark, Color.FromArgb(235, 137, 0)));
			Assign(result.Selection, viewAppearance.Selection, new AppearanceDefault(SystemColors.HighlightText, SystemColors.Highlight, SystemColors.ControlDark, Font) { HAlignment = HorzAlignment.Center });
			foreach (AppearanceObject caption in new[] { result.HeaderCaption, result.AlternateHeaderCaption, result.Selection }) {
				caption.TextOptions.Trimming = Trimming.EllipsisCharacter;
				caption.TextOptions.VAlignment = VertAlignment.Center;
			}
			return result;
		}
		static void Assign(AppearanceObject target, AppearanceObject source, AppearanceDefault defaults) {
			target.Assign(source);
			target.AssignDefault(defaults);
		}
		/// <summary>The height of the tallest header, as each header's first layout pass measures it.</summary>
		DayViewGroupHeadersLayoutCalculator CreateHeadersLayoutCalculator(GraphicsCache cache, bool groupByResource) {
			bool workWeek = View is WorkWeekView;
			if (groupByResource)
				return workWeek ? new WorkWeekViewGroupByResourceHeadersLayoutCalculator(cache, this, HeaderPainter) : new DayViewGroupByResourceHeadersLayoutCalculator(cache, this, HeaderPainter);
			if (View.Control.InnerControl.GroupType == SchedulerGroupType.Date)
				return workWeek ? new WorkWeekViewGroupByDateHeadersLayoutCalculator(cache, this, HeaderPainter) : new DayViewGroupByDateHeadersLayoutCalculator(cache, this, HeaderPainter);
			return workWeek ? new WorkWeekViewGroupByNoneHeadersLayoutCalculator(cache, this, HeaderPainter) : (DayViewGroupHeadersLayoutCalculator)new DayViewGroupByNoneHeadersLayoutCalculator(cache, this, HeaderPainter);
		}
		/// <summary>The header of the day in the resource's columns, marked alternate on today.</summary>
		internal DayHeader CreateDayHeader(TimeInterval day, Resource resource) {
			DayHeader header = new DayHeader(headerAppearance) { Interval = day, Resource = resource, Caption = day.Start.ToString("dddd, MMMM d", View.Control.Culture) };
			header.Alternate = day.Start.Date == View.Control.InnerControl.TimeZoneHelper.ToClientTime(DevExpress.PeldaTia.Native.DateTimeHelper.Now).Date;
			return header;
		}
		internal SchedulerHeader CreateResourceHeader(Resource resource) {
			return new HorizontalResourceHeader(headerAppearance, null) { Interval = View.InnerView.GetVisibleInterval(), Resource = resource, Caption = resource.Caption };
		}
		internal int CalculateHeadersHeight(GraphicsCache cache, IEnumerable<SchedulerHeader> headers) {
			int height = 0;
			foreach (SchedulerHeader header in headers) {
				header.Bounds = new Rectangle(0, 0, int.MaxValue / 2, 0);
				height = Math.Max(height, header.CalculateHeaderPreliminaryLayout(cache, HeaderPainter).Size.Height);
			}
			return height;
		}
		internal void LayoutHeader(GraphicsCache cache, SchedulerHeader header, Rectangle bounds) {
			header.Bounds = bounds;
			header.AnchorBounds = bounds;
			SchedulerHeaderPreliminaryLayoutResult preliminaryResult = header.CalculateHeaderPreliminaryLayout(cache, HeaderPainter);
			header.CalcLayout(cache, preliminaryResult);
		}
		#endregion
		#region Cells
		/// <summary>A cell in its resource's colours (work-time cells light), with borders at its right and bottom.</summary>
		void InitializeCell(TimeCell cell, SchedulerColorSchema schema) {
			cell.Appearance.BackColor = cell.IsWorkTime ? schema.CellLight : schema.Cell;
			cell.Appearance.BorderColor = cell.IsWorkTime ? schema.CellLightBorderDark : schema.CellBorderDark;
			cell.SelectionAppearance.BackColor = SystemColors.Highlight;
			cell.SelectionAppearance.BorderColor = schema.CellBorderDark;
			cell.HasRightBorder = true;
			cell.HasBottomBorder = true;
			cell.CalcBorderBounds(CellPainter);
		}
		/// <summary>An all-day cell in its resource's cell colour, with borders at its right and bottom.</summary>
		AllDayAreaCell InitializeAllDayAreaCell(AllDayAreaCell cell, SchedulerColorSchema schema) {
			cell.ColorSchema = schema;
			cell.Appearance.BackColor = schema.Cell;
			cell.Appearance.BorderColor = schema.CellBorderDark;
			cell.SelectionAppearance.BackColor = SystemColors.Highlight;
			cell.HasRightBorder = true;
			cell.HasBottomBorder = true;
			cell.CalcBorderBounds(CellPainter);
			return cell;
		}
		#endregion
		#region Appointments
		/// <summary>
		/// A column whose appointments (shorter than a day) lie above or below its cells in sight
		/// gets a more button at the top or bottom, leading to the nearest of them.
		/// </summary>
		void CreateMoreButtons(DayViewColumn column, AppointmentBaseCollection appointments) {
			List<AppointmentViewInfo> viewInfos = CreateAppointmentViewInfos(appointments, column.Interval, column.Resource).Where(x => !IsAllDayAreaAppointment(x)).ToList();
			DateTime visibleStart = column.Interval.Start + FirstVisibleTime;
			DateTime visibleEnd = column.Interval.Start + LastVisibleTime;
			AppointmentViewInfo above = viewInfos.Where(x => x.Interval.End <= visibleStart).OrderByDescending(x => x.Interval.Start).FirstOrDefault();
			AppointmentViewInfo below = viewInfos.Where(x => x.Interval.Start >= visibleEnd).OrderBy(x => x.Interval.Start).FirstOrDefault();
			Rectangle b = column.Bounds;
			if (above != null || below != null)
				column.MoreButtons[new TimeIntervalWrapper(column.Interval)] = new[] {
					above != null ? CreateMoreButton(above, column, true, new Rectangle(b.Right - MoreButtonSize - 2, b.Top + 2, MoreButtonSize, MoreButtonSize)) : MoreButton.Empty,
					below != null ? CreateMoreButton(below, column, false, new Rectangle(b.Right - MoreButtonSize - 2, b.Bottom - MoreButtonSize - 2, MoreButtonSize, MoreButtonSize)) : MoreButton.Empty };
		}
		/// <summary>Where an in-place editor goes over the box: all of it for a new appointment, else inside its borders and status strip.</summary>
		public Rectangle GetInplaceEditorBounds(AppointmentViewInfo appointmentViewInfo, bool isNewAppointment) {
			if (isNewAppointment || appointmentViewInfo.InnerBounds.IsEmpty)
				return appointmentViewInfo.Bounds;
			return appointmentViewInfo.InnerBounds;
		}
		MoreButton CreateMoreButton(AppointmentViewInfo nearest, DayViewColumn column, bool up, Rectangle bounds) {
			MoreButton button = new MoreButton(View.Appearance.MoreButton, View.Appearance.MoreButtonHovered);
			button.Interval = nearest.Interval;
			button.Resource = column.Resource;
			button.DirectionUp = up;
			button.Bounds = bounds;
			button.ContentBounds = bounds;
			return button;
		}
		static bool IsAllDayAreaAppointment(AppointmentViewInfo viewInfo) {
			return viewInfo.Appointment.AllDay || viewInfo.Interval.Duration >= TimeSpan.FromDays(1);
		}
		/// <summary>
		/// The all-day area's cells (one per resource and day) in its container, with the interval of
		/// each run of cells the area lays appointments across (a resource's days; each cell alone
		/// when grouped by resource); the all-day preliminary layout calculator places the
		/// appointments of a day or longer in lines over their cells, fetched through the view's
		/// layout context. Returns the area's height: its lines and one empty line.
		/// </summary>
		int LayoutAllDayArea(GraphicsCache cache, List<Resource> resources, List<TimeInterval> days, int columnsLeft, int columnsWidth, int columnCount, int top) {
			for (int r = 0; r < resources.Count; r++) {
				for (int d = 0; d < days.Count; d++) {
					int index = r * days.Count + d;
					int left = ColumnLeft(columnsLeft, columnsWidth, columnCount, index);
					int right = ColumnLeft(columnsLeft, columnsWidth, columnCount, index + 1);
					AllDayAreaCell cell = new AllDayAreaCell { Interval = days[d], Resource = resources[r] };
					cell.Bounds = new Rectangle(left, top, right - left, RowHeight);
					allDayAreaCells.Add(cell);
					AllDayAreaScrollContainer.Cells.Add(cell);
					int middle = (left + right) / 2;
					PreliminaryLayoutResult.DateHeaders.Add(DateHeaders.FirstOrDefault(h => h.AnchorBounds.Left <= middle && middle < h.AnchorBounds.Right) ?? new DayHeader(headerAppearance) { AnchorBounds = cell.Bounds });
				}
			}
			List<IntervalObject> runs = AllDayAreaScrollContainer.IntervalResources;
			runs.Clear();
			bool eachCellAlone = View.ActualGroupType == SchedulerGroupType.Resource;
			for (int first = 0; first < allDayAreaCells.Count; ) {
				int last = first;
				while (!eachCellAlone && last + 1 < allDayAreaCells.Count && allDayAreaCells[last + 1].Resource == allDayAreaCells[first].Resource)
					last++;
				runs.Add(new IntervalResource(new TimeInterval(allDayAreaCells[first].Interval.Start, allDayAreaCells[last].Interval.End) { AllDay = true }, allDayAreaCells[first].Resource));
				first = last + 1;
			}
			View.LayoutContext.Clear();
			View.LayoutContext.UpdateVisibleAppointmentsCache();
			List<AppointmentLayoutInfoCollection> lines = new DayViewAllDayAppointmentPreliminaryLayoutCalculator(this).CalculatePreliminaryLayout();
			View.ThreadManager.WaitForAllThreads();
			PreliminaryLayoutResult.AppointmentLayoutInfoCollections.AddRange(lines);
			AppointmentPainter painter = Painter.AllDayAppointmentPainter;
			DayViewAllDayAppointmentFinalLayoutCalculator calculator = CreateAllDayAppointmentFinalLayoutCalculator(cache);
			int lineHeight = calculator.CalculateMinAppointmentHeight() + painter.VerticalInterspacing;
			int linesHeight = (lines.Count == 0 ? 0 : lines.Max(x => x.MaxPosition)) * lineHeight;
			// Boxes as high as their content: their lines' heights are measured, in pixels.
			if (AppointmentAutoHeight) {
				((DayViewAllDayAppointmentAutoHeightFinalLayoutCalculator)calculator).CalculateAllDayAreaHeight();
				linesHeight = lines.Count == 0 ? 0 : lines.Max(x => x.MaxPosition);
			}
			int height = Math.Max(RowHeight, painter.TopPadding + painter.BottomPadding + linesHeight + lineHeight);
			foreach (AllDayAreaCell cell in allDayAreaCells)
				cell.Bounds = new Rectangle(cell.Bounds.Left, top, cell.Bounds.Width, height);
			return height;
		}
		/// <summary>What the point hits among the headers and cells, the all-day area's cells included.</summary>
		protected internal override SchedulerHitInfo CalculateLayoutHitInfo(Point pt) {
			SchedulerHitInfo result = base.CalculateLayoutHitInfo(pt);
			foreach (DayViewColumn column in CellContainers.OfType<DayViewColumn>())
				if (column.AllDayAreaCell != null)
					result = column.AllDayAreaCell.CalculateHitInfo(pt, result);
			return result;
		}
		protected override IEnumerable<SelectableIntervalViewInfo> GetAppointmentLayerItems() {
			return base.GetAppointmentLayerItems().Concat(AllDayAppointmentViewInfos);
		}
		#endregion
		#region Time ruler
		/// <summary>
		/// The ruler's captions and lines, made by the calculators of its scale: with rows of an
		/// hour or more, an hour caption and line per hour row; with shorter rows, a large hour and
		/// its minutes (every row's, where the ruler shows minutes) and lines at hours and between.
		/// </summary>
		void CalculateTimeRuler(GraphicsCache cache, DateTime firstRowTime, int rowCount) {
			TimeRulerViewInfo ruler = new TimeRulerViewInfo(TimeRuler, CreateTimeRulerAppearance(), View.Control.Culture);
			ruler.Bounds = TimeRulerBounds;
			ruler.CurrentTime = TimeZoneHelper.ToClientTime(DevExpress.PeldaTia.Native.DateTimeHelper.Now);
			DateTime[] times = new DateTime[rowCount];
			Rectangle[] rows = new Rectangle[rowCount];
			for (int i = 0; i < rowCount; i++) {
				times[i] = firstRowTime + TimeSpan.FromTicks(View.TimeScale.Ticks * i);
				rows[i] = new Rectangle(TimeRulerBounds.Left, TimeRulerBounds.Top + i * RowHeight, TimeRulerBounds.Width, RowHeight);
			}
			Rectangle lineBounds = Rectangle.FromLTRB(TimeRulerBounds.Left + 4, TimeRulerBounds.Top, TimeRulerBounds.Right - 4, TimeRulerBounds.Bottom);
			if (View.TimeScale >= TimeSpan.FromHours(1)) {
				ruler.Items.AddRange(new HourScaleTimeCaptionItemsCalculator(ruler, TimeRulerPainter, times).CalculateItems(rows));
				ruler.Items.AddRange(new HourScaleTimeSeparatorLineItemsCalculator(ruler, TimeRulerPainter, times, lineBounds).CalculateItems(rows));
			}
			else {
				Size minutesSize = ruler.MinuteAppearance.CalcTextSizeInt(cache, "00", 0);
				int rowsPerHour = Math.Max(1, (int)(TimeSpan.TicksPerHour / View.TimeScale.Ticks));
				Size largeHourSize = new Size(Math.Max(0, TimeRulerBounds.Width - minutesSize.Width - 4), Math.Min(rowsPerHour, 2) * RowHeight);
				ruler.Items.AddRange(new MinutesScaleHourCaptionItemsCalculator(ruler, TimeRulerPainter, times, largeHourSize).CalculateItems(rows));
				MinutesScaleItemsCalculatorBase minutes = TimeRuler.ShowMinutes ? new MinutesScaleAllMinutesCaptionItemsCalculator(ruler, TimeRulerPainter, times) : new MinutesScaleMinuteCaptionItemsCalculator(ruler, TimeRulerPainter, times);
				ruler.Items.AddRange(minutes.CalculateItems(rows));
				ruler.Items.AddRange(new MinutesScaleHourTimeSeparatorLineItemsCalculator(ruler, TimeRulerPainter, times, lineBounds).CalculateItems(rows));
				Rectangle minuteLineBounds = Rectangle.FromLTRB(TimeRulerBounds.Right - minutesSize.Width - 4, TimeRulerBounds.Top, lineBounds.Right, TimeRulerBounds.Bottom);
				ruler.Items.AddRange(new MinutesScaleMinuteSeparatorLineItemsCalculator(ruler, TimeRulerPainter, times, minuteLineBounds).CalculateItems(rows));
			}
			TimeRulerViewInfo = ruler;
		}
		/// <summary>The ruler's appearance: the view's header caption appearance, in the control's font and the header colours where unset.</summary>
		AppearanceObject CreateTimeRulerAppearance() {
			AppearanceObject result = new AppearanceObject();
			Assign(result, View.Appearance.HeaderCaption, new AppearanceDefault(SystemColors.ControlText, SystemColors.Control, SystemColors.ControlDark, Font));
			return result;
		}
		#endregion
		#region Time indicator
		/// <summary>
		/// Where the current client time lies within the rows in sight of a day shown (and the
		/// options let it show), a line across that day's columns and a circle at the ruler's edge.
		/// </summary>
		void CalculateTimeIndicator(GraphicsCache cache) {
			if (View.TimeIndicatorDisplayOptions.Visibility == TimeIndicatorVisibility.Never)
				return;
			DateTime now = TimeZoneHelper.ToClientTime(DevExpress.PeldaTia.Native.DateTimeHelper.Now);
			List<DayViewColumn> columns = CellContainers.OfType<DayViewColumn>().Where(c => c.Interval.Start.Date == now.Date).ToList();
			if (columns.Count == 0 || now.TimeOfDay < FirstVisibleTime || now.TimeOfDay >= LastVisibleTime)
				return;
			int y = TimeToY(columns[0], now);
			TimeIndicatorViewInfo indicator = new TimeIndicatorViewInfo();
			foreach (DayViewColumn column in columns) {
				HorisontalTimeIndicatorItem line = new HorisontalTimeIndicatorItem(2);
				line.Bounds = line.CalculateBounds(column.Bounds, y, cache);
				indicator.Items.Add(line);
			}
			HorizontalTimeIndicatorCircleItem circle = new HorizontalTimeIndicatorCircleItem();
			circle.Bounds = circle.CalculateBounds(TimeRulerBounds, y);
			indicator.Items.Add(circle);
			indicator.Bounds = new Rectangle(TimeRulerBounds.Left, y - 3, columns.Max(c => c.Bounds.Right) - TimeRulerBounds.Left, 6);
			TimeIndicator = indicator;
		}
		#endregion
		#region Painting
		/// <summary>
		/// In the control's paint style the view's painter draws these parts; with no style the view
		/// draws them itself: headers, then the time cells and the ruler, the all-day area, the
		/// appointments (all-day ones, then those of each column, selected ones over the rest), the
		/// more buttons and, over or under the appointments as the options say, the time indicator.
		/// </summary>
		public override void Paint(GraphicsCache cache) {
			DayViewPainter painter = Painter;
			if (painter != null) {
				painter.Draw(cache, this);
				return;
			}
			ISupportCustomDraw customDraw = CustomDrawProvider;
			HeaderPainter.DrawHeaders(cache, ResourceHeaders, customDraw);
			HeaderPainter.DrawHeaders(cache, DateHeaders, customDraw);
			foreach (DayViewColumn column in CellContainers.OfType<DayViewColumn>()) {
				DayViewColumnsPaintArgs args = new DayViewColumnsPaintArgs { Containers = CellContainers, Column = column, FirstVisibleIndex = 0, LastVisibleIndex = column.Cells.Count - 1, ViewPort = column.Bounds, Orientation = System.Windows.Forms.Orientation.Vertical };
				ColumnPainter.DrawColumn(cache, args, customDraw);
				if (column.AllDayAreaCell != null)
					ColumnPainter.DrawAllDayAreaCell(cache, column, column.AllDayAreaCell);
			}
			PaintTimeRuler(cache);
			bool indicatorOverAppointments = View.TimeIndicatorDisplayOptions.ShowOverAppointment;
			if (!indicatorOverAppointments)
				PaintTimeIndicator(cache, customDraw);
			foreach (bool selected in View.SuppressDrawAppointments ? new bool[0] : new[] { false, true }) {
				AppointmentViewInfoCollection viewInfos = new AppointmentViewInfoCollection();
				viewInfos.AddRange(AllDayAppointmentViewInfos.Concat(CellContainers.SelectMany(c => c.AppointmentViewInfos)).Where(x => x.Selected == selected));
				AppointmentPainter.DrawAppointmentsWithoutScrolling(cache, viewInfos, customDraw);
			}
			foreach (SchedulerViewCellContainer container in CellContainers)
				foreach (MoreButton button in container.AllMoreButtons)
					MoreButtonPainter.Draw(cache, button);
			if (indicatorOverAppointments)
				PaintTimeIndicator(cache, customDraw);
		}
		void PaintTimeIndicator(GraphicsCache cache, ISupportCustomDraw customDraw) {
			if (TimeIndicator != null)
				TimeIndicatorPainter.Draw(cache, TimeIndicator, customDraw);
		}
		protected override void PaintTimeRuler(GraphicsCache cache) {
			if (TimeRulerViewInfo != null)
				TimeRulerPainter.Draw(cache, TimeRulerViewInfo, CustomDrawProvider);
		}
		#endregion
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region DayViewCellsPreliminaryLayoutResult
	/// <summary>What the day view's layout found of its time cells: the bounds of their rows.</summary>
	public class DayViewCellsPreliminaryLayoutResult {
		public Rectangle RowsBounds { get; set; }
	}
	#endregion
}
namespace DevExpress.PeldaTia {
	/// <summary>Which side of the cells a time ruler stands on.</summary>
	public enum TimeRulerHorizontalAlignment { Left, Right }
}
