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
		public Rectangle ContentBounds { get { return Rectangle.FromLTRB(Bounds.Left, HeaderBounds.Bottom, Bounds.Right, Bounds.Bottom); } }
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
	}
	#endregion
	#region WeekViewInfo
	/// <summary>
	/// The month view's layout (the week view's is CalcVerticalWeeksLayout): a row of day-of-week
	/// headers (under resource headers when grouped by resource, resources side by side), then one
	/// row per week of day cells. A cell
	/// shows its date at its top; appointments are laid below it across the days they cover within
	/// the week (see CellRunAppointmentLayout), with more buttons where they do not all fit.
	/// </summary>
	public class WeekViewInfo : SchedulerViewInfoBase, ISupportWeekCells {
		WeekVisuallyContinuousCellsCalculatorHelper continuousCellsHelper;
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
		protected override void CalcLayoutCore(Rectangle bounds) {
			List<Resource> resources = View.GetVisibleResources();
			List<TimeInterval> days = View.InnerView.GetVisibleDays();
			if (!(View is MonthView)) {
				CalcVerticalWeeksLayout(bounds, resources, days);
				return;
			}
			int weekCount = days.Count / 7;
			int top = bounds.Top;
			int columnCount = resources.Count * 7;
			int width = Math.Max(columnCount, bounds.Width);
			if (IsGroupedByResource(resources)) {
				for (int r = 0; r < resources.Count; r++) {
					int left = ColumnLeft(bounds.Left, width, columnCount, r * 7);
					SchedulerHeader header = new ResourceHeader(View.InnerView.GetVisibleInterval(), resources[r]);
					header.Bounds = new Rectangle(left, top, ColumnLeft(bounds.Left, width, columnCount, (r + 1) * 7) - left, HeaderHeight);
					ResourceHeaders.Add(header);
				}
				top += HeaderHeight;
			}
			for (int r = 0; r < resources.Count; r++) {
				for (int d = 0; d < 7; d++) {
					int left = ColumnLeft(bounds.Left, width, columnCount, r * 7 + d);
					SchedulerHeader header = new DayOfWeekHeader(null, days[d].Start.DayOfWeek) { Interval = days[d], Resource = resources[r], Caption = View.Control.Culture.DateTimeFormat.GetDayName(days[d].Start.DayOfWeek) };
					header.Bounds = new Rectangle(left, top, ColumnLeft(bounds.Left, width, columnCount, r * 7 + d + 1) - left, HeaderHeight);
					DateHeaders.Add(header);
				}
			}
			top += HeaderHeight;
			int height = Math.Max(weekCount, bounds.Bottom - top);
			AppointmentBaseCollection appointments = View.Control.InnerControl.GetAppointments(View.InnerView.GetVisibleInterval());
			TimeScale dayScale = new TimeScaleDay();
			BaseHeaderAppearanceContainer headerAppearance = new BaseHeaderAppearanceContainer(View.Appearance);
			for (int r = 0; r < resources.Count; r++) {
				SchedulerColorSchema schema = View.Control.GetResourceColorSchema(r);
				for (int w = 0; w < weekCount; w++) {
					int weekTop = top + (int)((long)height * w / weekCount);
					int weekBottom = top + (int)((long)height * (w + 1) / weekCount);
					int weekLeft = ColumnLeft(bounds.Left, width, columnCount, r * 7);
					SingleWeekViewInfo week = new SingleWeekViewInfo(new TimeInterval(days[w * 7].Start, days[w * 7 + 6].End), resources[r]);
					week.Bounds = Rectangle.FromLTRB(weekLeft, weekTop, ColumnLeft(bounds.Left, width, columnCount, (r + 1) * 7), weekBottom);
					for (int d = 0; d < 7; d++) {
						int left = ColumnLeft(bounds.Left, width, columnCount, r * 7 + d);
						HorizontalSingleWeekCell cell = CreateCell(headerAppearance);
						cell.Interval = days[w * 7 + d];
						cell.Resource = resources[r];
						cell.Bounds = Rectangle.FromLTRB(left, weekTop, ColumnLeft(bounds.Left, width, columnCount, r * 7 + d + 1), weekBottom);
						cell.HeaderBounds = new Rectangle(cell.Bounds.Left, cell.Bounds.Top, cell.Bounds.Width, Math.Min(CellHeaderHeight, cell.Bounds.Height));
						cell.Header.Resource = resources[r];
						cell.Header.Caption = cell.Date.Day == 1 || w == 0 && d == 0 ? cell.Date.ToString("MMM d", View.Control.Culture) : cell.Date.Day.ToString(View.Control.Culture);
						cell.ColorSchema = schema;
						week.Cells.Add(cell);
					}
					foreach (VisuallyContinuousCellsInfo cellsInfo in CreateHorizontalWeekContinuousCells(week))
						CellRunAppointmentLayout.Layout(this, cellsInfo, appointments, dayScale, RowHeight);
					CellContainers.Add(week);
				}
			}
		}
		/// <summary>
		/// The week view's layout: per resource (side by side, under their headers when grouped by
		/// resource) the week in two columns, its first three days on the left, the next two on the
		/// right above the last two, which share one slot. Each cell shows its date at its top and
		/// lists the appointments of its day below it.
		/// </summary>
		void CalcVerticalWeeksLayout(Rectangle bounds, List<Resource> resources, List<TimeInterval> days) {
			int top = bounds.Top;
			int width = Math.Max(resources.Count * 2, bounds.Width);
			if (IsGroupedByResource(resources)) {
				for (int r = 0; r < resources.Count; r++) {
					int left = ColumnLeft(bounds.Left, width, resources.Count, r);
					SchedulerHeader header = new ResourceHeader(View.InnerView.GetVisibleInterval(), resources[r]);
					header.Bounds = new Rectangle(left, top, ColumnLeft(bounds.Left, width, resources.Count, r + 1) - left, HeaderHeight);
					ResourceHeaders.Add(header);
				}
				top += HeaderHeight;
			}
			int height = Math.Max(6, bounds.Bottom - top);
			AppointmentBaseCollection appointments = View.Control.InnerControl.GetAppointments(View.InnerView.GetVisibleInterval());
			TimeScale dayScale = new TimeScaleDay();
			BaseHeaderAppearanceContainer headerAppearance = new BaseHeaderAppearanceContainer(View.Appearance);
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (GraphicsCache cache = new GraphicsCache(graphics)) {
				for (int r = 0; r < resources.Count; r++) {
					int left = ColumnLeft(bounds.Left, width, resources.Count, r), right = ColumnLeft(bounds.Left, width, resources.Count, r + 1);
					int middle = (left + right) / 2;
					SingleWeekViewInfo week = new SingleWeekViewInfo(new TimeInterval(days[0].Start, days[6].End), resources[r]);
					week.Bounds = Rectangle.FromLTRB(left, top, right, top + height);
					int[] rows = Enumerable.Range(0, 4).Select(i => top + height * i / 3).ToArray();
					Rectangle[] slots = {
						Rectangle.FromLTRB(left, rows[0], middle, rows[1]), Rectangle.FromLTRB(left, rows[1], middle, rows[2]), Rectangle.FromLTRB(left, rows[2], middle, rows[3]),
						Rectangle.FromLTRB(middle, rows[0], right, rows[1]), Rectangle.FromLTRB(middle, rows[1], right, rows[2]),
						Rectangle.FromLTRB(middle, rows[2], right, (rows[2] + rows[3]) / 2), Rectangle.FromLTRB(middle, (rows[2] + rows[3]) / 2, right, rows[3])
					};
					SchedulerColorSchema schema = View.Control.GetResourceColorSchema(r);
					for (int d = 0; d < 7; d++) {
						VerticalSingleWeekCell cell = new VerticalSingleWeekCell(headerAppearance, false) { Interval = days[d], Resource = resources[r], Bounds = slots[d], ColorSchema = schema };
						cell.HeaderBounds = new Rectangle(slots[d].Left, slots[d].Top, slots[d].Width, Math.Min(CellHeaderHeight, slots[d].Height));
						cell.Header.Resource = resources[r];
						cell.Header.TextBounds = Rectangle.Inflate(cell.HeaderBounds, -2, 0);
						cell.SetHeaderCaption(null, cache);
						week.Cells.Add(cell);
					}
					foreach (VisuallyContinuousCellsInfo cellsInfo in ContinuousCellsHelper.CreateVerticalWeekContinuousCells(week))
						CellRunAppointmentLayout.Layout(this, cellsInfo, appointments, dayScale, RowHeight);
					CellContainers.Add(week);
				}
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
		#region ISupportWeekCells
		/// <summary>Whether Saturday and Sunday share one cell; the views here give each day its own.</summary>
		public virtual bool CompressWeekend { get { return false; } }
		public DayOfWeek FirstDayOfWeek { get { return View.Control.FirstDayOfWeek; } }
		WeekViewAppearance ISupportWeekCells.PaintAppearance { get { return View.Appearance; } }
		/// <summary>The caption formats of the control's header caption service; none is registered, so cells use their own.</summary>
		public virtual HeaderCaptionFormatProviderBase GetCaptionFormatProvider() {
			return null;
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
		static int ColumnLeft(int left, int width, int count, int index) {
			return left + (int)((long)width * index / count);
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
