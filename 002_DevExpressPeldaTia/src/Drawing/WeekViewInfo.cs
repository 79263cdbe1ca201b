using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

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
	}
	#endregion
	#region HorizontalSingleWeekCell
	/// <summary>A day cell of a week laid out as a row of days.</summary>
	public class HorizontalSingleWeekCell : SingleWeekCellBase {
		public HorizontalSingleWeekCell(BaseHeaderAppearanceContainer headerAppearance, bool enhancedBorderCalculation) : base(headerAppearance, enhancedBorderCalculation) {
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
	/// The week and month views' layout: a row of day-of-week headers (under resource headers when
	/// grouped by resource, resources side by side), then one row per week of day cells. A cell
	/// shows its date at its top; appointments are laid below it across the days they cover within
	/// the week (see CellRunAppointmentLayout), with more buttons where they do not all fit.
	/// </summary>
	public class WeekViewInfo : SchedulerViewInfoBase {
		public WeekViewInfo(WeekView view) : base(view) {
		}
		public new WeekView View { get { return (WeekView)base.View; } }
		/// <summary>The height of one appointment line.</summary>
		public int RowHeight { get { return Font.Height + 4; } }
		/// <summary>The height of the date strip at the top of each cell.</summary>
		public int CellHeaderHeight { get { return Font.Height + 2; } }
		protected override void CalcLayoutCore(Rectangle bounds) {
			List<Resource> resources = View.GetVisibleResources();
			List<TimeInterval> days = View.InnerView.GetVisibleDays();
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
					CellRunAppointmentLayout.Layout(this, week, appointments, dayScale, RowHeight);
					CellContainers.Add(week);
				}
			}
		}
		/// <summary>How the month view shades its cells; the week view does not.</summary>
		internal virtual TimeCellHighlightMode TimeCellHighlightMode {
			get {
				MonthView monthView = View as MonthView;
				return monthView != null ? monthView.TimeCellHighlightMode : TimeCellHighlightMode.None;
			}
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
