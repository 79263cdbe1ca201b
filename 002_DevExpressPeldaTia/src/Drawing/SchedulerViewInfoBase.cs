using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.PeldaTia {
	#region SchedulerColorSchema
	/// <summary>
	/// The colours of one resource's cells: CellLight for the usual cells (work time), Cell for the
	/// alternate ones (time off, days out of scope), and the border colours of each.
	/// </summary>
	public class SchedulerColorSchema : ICloneable {
		public SchedulerColorSchema() : this(Color.FromArgb(255, 244, 188), Color.FromArgb(255, 255, 213)) {
		}
		public SchedulerColorSchema(Color cell, Color cellLight) {
			Cell = cell;
			CellLight = cellLight;
			CellBorderDark = ControlPaint.Dark(cell, 0.1f);
			CellLightBorderDark = ControlPaint.Dark(cellLight, 0.1f);
		}
		public Color Cell { get; set; }
		public Color CellLight { get; set; }
		public Color CellBorderDark { get; set; }
		public Color CellLightBorderDark { get; set; }
		public object Clone() {
			return MemberwiseClone();
		}
		static class ControlPaint {
			public static Color Dark(Color color, float percent) {
				return Color.FromArgb(color.A, (int)(color.R * (1 - percent)), (int)(color.G * (1 - percent)), (int)(color.B * (1 - percent)));
			}
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewCellBase
	/// <summary>One cell of a view: an interval of one resource at its bounds.</summary>
	public abstract class SchedulerViewCellBase : BorderObjectViewInfo, ISchedulerObjectAnchor {
		AppearanceObject appearance = new AppearanceObject();
		AppearanceObject selectionAppearance = new AppearanceObject();
		protected SchedulerViewCellBase() {
		}
		protected SchedulerViewCellBase(TimeInterval interval, Resource resource) {
			Interval = interval;
			Resource = resource;
		}
		public SchedulerColorSchema ColorSchema { get; set; }
		/// <summary>The cell's colours (back and border) when it is not selected, and when it is.</summary>
		public AppearanceObject Appearance { get { return appearance; } set { appearance = value; } }
		public AppearanceObject SelectionAppearance { get { return selectionAppearance; } set { selectionAppearance = value; } }
	}
	#endregion
	#region TimeCell
	/// <summary>A cell of the day view's time grid; work-time cells are painted with the schema's CellLight colour.</summary>
	public class TimeCell : SchedulerViewCellBase {
		public TimeCell() {
		}
		public TimeCell(TimeInterval interval, Resource resource) : base(interval, resource) {
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.Cell; } }
		public bool IsWorkTime { get; set; }
		/// <summary>Whether the cell ends at a full hour (its bottom border is drawn solid).</summary>
		public bool EndOfHour { get { return Interval.End.TimeOfDay.Ticks % TimeSpan.TicksPerHour == 0; } }
	}
	#endregion
	#region SchedulerViewCellContainer
	/// <summary>A run of cells of one resource (a day column, a week): its cells and the appointments drawn over them.</summary>
	public class SchedulerViewCellContainer {
		readonly SchedulerViewCellBaseCollection cells = new SchedulerViewCellBaseCollection();
		readonly AppointmentViewInfoCollection appointmentViewInfos = new AppointmentViewInfoCollection();
		readonly MoreButtonCollection moreButtons = new MoreButtonCollection();
		public SchedulerViewCellContainer(TimeInterval interval, Resource resource) {
			Interval = interval;
			Resource = resource;
		}
		public TimeInterval Interval { get; private set; }
		public Resource Resource { get; private set; }
		/// <summary>The resource category the container shows, when resources are grouped by category.</summary>
		public IResourceCategory ResourceCategory { get; set; }
		public Rectangle Bounds { get; set; }
		public SchedulerViewCellBaseCollection Cells { get { return cells; } }
		public AppointmentViewInfoCollection AppointmentViewInfos { get { return appointmentViewInfos; } }
		public MoreButtonCollection MoreButtons { get { return moreButtons; } }
	}
	#endregion
	#region DayViewColumn
	/// <summary>One day of one resource in the day view.</summary>
	public class DayViewColumn : SchedulerViewCellContainer {
		public DayViewColumn(TimeInterval interval, Resource resource) : base(interval, resource) {
		}
	}
	#endregion
	#region SchedulerHeaderCollection
	public class SchedulerHeaderCollection : DXCollection<SchedulerHeader> {
		public SchedulerHeaderCollection() : base(DXCollectionUniquenessProviderType.PerReferenceUniqueness) {
		}
	}
	#endregion
	#region AppointmentViewInfoCollection
	public class AppointmentViewInfoCollection : DXCollection<AppointmentViewInfo> {
		public AppointmentViewInfoCollection() : base(DXCollectionUniquenessProviderType.PerReferenceUniqueness) {
		}
	}
	#endregion
	#region MoreButton
	/// <summary>
	/// Shows that a column holds appointments out of sight; Interval's start is the time to scroll to
	/// so that the nearest hidden appointment comes into view.
	/// </summary>
	public class MoreButton : SelectableIntervalViewInfo {
		static Image moreButtonUp;
		static Image moreButtonDown;
		static readonly MoreButton empty = new MoreButton(null, null) { Visible = false };
		public MoreButton(TimeInterval interval, Resource resource, bool isUp) : this(null, null) {
			Interval = interval;
			Resource = resource;
			DirectionUp = isUp;
		}
		/// <summary>A more button drawn with the given appearances, normal and hovered.</summary>
		public MoreButton(AppearanceObject appearance, AppearanceObject appearanceHovered) {
			Appearance = appearance ?? new AppearanceObject();
			AppearanceHovered = appearanceHovered ?? Appearance;
			Visible = true;
		}
		/// <summary>The placeholder of a place that has no more button.</summary>
		public static MoreButton Empty { get { return empty; } }
		/// <summary>The arrows drawn where the look and feel gives no more button image.</summary>
		public static Image MoreButtonUp { get { return moreButtonUp ?? (moreButtonUp = CreateArrowImage(true)); } }
		public static Image MoreButtonDown { get { return moreButtonDown ?? (moreButtonDown = CreateArrowImage(false)); } }
		static Image CreateArrowImage(bool up) {
			Bitmap bitmap = new Bitmap(10, 10);
			using (Graphics graphics = Graphics.FromImage(bitmap)) {
				Point[] arrow = up
					? new[] { new Point(0, 9), new Point(9, 9), new Point(5, 1) }
					: new[] { new Point(0, 1), new Point(9, 1), new Point(5, 9) };
				graphics.FillPolygon(new SolidBrush(SystemColors.ControlDarkDark), arrow);
			}
			return bitmap;
		}
		public AppearanceObject Appearance { get; private set; }
		public AppearanceObject AppearanceHovered { get; private set; }
		/// <summary>Whether the hidden appointments lie above (true) or below the visible area.</summary>
		public bool DirectionUp { get; set; }
		public bool IsUp { get { return DirectionUp; } }
		public bool Visible { get; set; }
		public bool HotTracked { get { return HotTrackedInternal; } }
		/// <summary>How many appointments are out of sight; shown as the button's text where it is more than zero.</summary>
		public int AppointmentCount { get; set; }
		public string Text { get { return AppointmentCount > 0 ? AppointmentCount.ToString() : null; } }
		public bool HasContent { get { return !String.IsNullOrEmpty(Text); } }
		/// <summary>Where the text is drawn within the button.</summary>
		public Rectangle ContentBounds { get; set; }
		/// <summary>Which image of the skin element shows the state: 0 normal, 1 hot-tracked.</summary>
		public int CalculateImageIndex() {
			return HotTracked ? 1 : 0;
		}
		protected internal override bool AllowHotTrack { get { return true; } }
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.MoreButton; } }
	}
	#endregion
	#region SchedulerViewInfoBase
	/// <summary>
	/// The laid-out state of a view: cell containers, headers, appointment boxes and more buttons,
	/// in control client coordinates, and their painting.
	/// </summary>
	public abstract class SchedulerViewInfoBase {
		readonly SchedulerViewCellContainerCollection cellContainers = new SchedulerViewCellContainerCollection();
		readonly SchedulerHeaderCollection resourceHeaders = new SchedulerHeaderCollection();
		readonly SchedulerHeaderCollection dateHeaders = new SchedulerHeaderCollection();
		protected SchedulerViewInfoBase(SchedulerViewBase view) {
			View = view;
		}
		public SchedulerViewBase View { get; private set; }
		public Rectangle Bounds { get; private set; }
		public SchedulerViewCellContainerCollection CellContainers { get { return cellContainers; } }
		public SchedulerHeaderCollection ResourceHeaders { get { return resourceHeaders; } }
		public SchedulerHeaderCollection DateHeaders { get { return dateHeaders; } }
		public TimeZoneHelper TimeZoneHelper { get { return View.Control.InnerControl.TimeZoneHelper; } }
		public IEnumerable<AppointmentViewInfo> AppointmentViewInfos { get { return CellContainers.SelectMany(c => c.AppointmentViewInfos); } }
		public IEnumerable<MoreButton> MoreButtons { get { return CellContainers.SelectMany(c => c.MoreButtons); } }
		protected Font Font { get { return View.Control.Font; } }
		protected int HeaderHeight { get { return Font.Height + 8; } }
		/// <summary>Lays the view out anew in the bounds given.</summary>
		public void CalcLayout(Rectangle bounds) {
			Bounds = bounds;
			CellContainers.Clear();
			ResourceHeaders.Clear();
			DateHeaders.Clear();
			CalcLayoutCore(bounds);
		}
		protected abstract void CalcLayoutCore(Rectangle bounds);
		/// <summary>
		/// What the point hits, innermost first: an appointment or more button, then the cell
		/// under it; or a header. With layoutOnly, appointments and more buttons are passed over.
		/// </summary>
		/// <summary>Where the item is shown: its bounds moved by its scroll offset.</summary>
		public Rectangle GetItemScrollBounds(SelectableIntervalViewInfo item) {
			return item.ScrollBounds;
		}
		public SchedulerHitInfo CalcHitInfo(Point pt, bool layoutOnly) {
			SchedulerHitInfo result = SchedulerHitInfo.None;
			foreach (SchedulerHeader header in ResourceHeaders.Concat(DateHeaders))
				result = header.CalculateHitInfo(pt, result);
			foreach (SchedulerViewCellContainer container in CellContainers)
				foreach (SchedulerViewCellBase cell in container.Cells)
					result = cell.CalculateHitInfo(pt, result);
			if (layoutOnly)
				return result;
			foreach (SelectableIntervalViewInfo item in GetAppointmentLayerItems())
				result = item.CalculateHitInfo(pt, result);
			return result;
		}
		protected virtual IEnumerable<SelectableIntervalViewInfo> GetAppointmentLayerItems() {
			return AppointmentViewInfos.Cast<SelectableIntervalViewInfo>().Concat(MoreButtons);
		}
		/// <summary>
		/// The appointments the view shows for a container: those of its resource (an appointment of
		/// no resource shows in every resource) whose client interval meets the container's.
		/// </summary>
		protected internal IEnumerable<AppointmentViewInfo> CreateAppointmentViewInfos(AppointmentBaseCollection appointments, TimeInterval interval, Resource resource) {
			foreach (Appointment appointment in appointments) {
				if (!AppointmentBelongsTo(appointment, resource))
					continue;
				AppointmentViewInfo viewInfo = new AppointmentViewInfo(appointment, TimeZoneHelper);
				if (viewInfo.Interval.IntersectsWithExcludingBounds(interval) || (viewInfo.Interval.Duration == TimeSpan.Zero && interval.Contains(viewInfo.Interval.Start))) {
					viewInfo.Resource = resource;
					yield return viewInfo;
				}
			}
		}
		static bool AppointmentBelongsTo(Appointment appointment, Resource resource) {
			if (resource == null || Object.Equals(resource.Id, EmptyResourceId.Id))
				return true;
			return appointment.ResourceIds.HasDefaultId() || appointment.ResourceIds.Contains(resource.Id);
		}
		#region Painting
		// Each today border is a strip two scaled pixels thick along its side of the bounds the cell gives.
		protected internal virtual Rectangle CalcHighlightTodayLeftBorderBounds(BorderObjectViewInfo cell, BorderObjectPainter painter) {
			Rectangle bounds = cell.GetHighlightTodayLeftBorderBounds(painter);
			return new Rectangle(bounds.Left, bounds.Top, painter.ScaleDPI.ScaleHorizontal(2), bounds.Height);
		}
		protected internal virtual Rectangle CalcHighlightTodayTopBorderBounds(BorderObjectViewInfo cell, BorderObjectPainter painter) {
			Rectangle bounds = cell.GetHighlightTodayTopBorderBounds(painter);
			return new Rectangle(bounds.Left, bounds.Top, bounds.Width, painter.ScaleDPI.ScaleVertical(2));
		}
		protected internal virtual Rectangle CalcHighlightTodayRightBorderBounds(BorderObjectViewInfo cell, BorderObjectPainter painter) {
			Rectangle bounds = cell.GetHighlightTodayRightBorderBounds(painter);
			int width = painter.ScaleDPI.ScaleHorizontal(2);
			return new Rectangle(bounds.Right - width, bounds.Top, width, bounds.Height);
		}
		protected internal virtual Rectangle CalcHighlightTodayBottomBorderBounds(BorderObjectViewInfo cell, BorderObjectPainter painter) {
			Rectangle bounds = cell.GetHighlightTodayBottomBorderBounds(painter);
			int height = painter.ScaleDPI.ScaleVertical(2);
			return new Rectangle(bounds.Left, bounds.Bottom - height, bounds.Width, height);
		}
		public virtual void Paint(GraphicsCache cache) {
			BaseViewAppearance appearance = View.Appearance;
			foreach (SchedulerHeader header in ResourceHeaders.Concat(DateHeaders))
				PaintHeader(cache, header, appearance.HeaderCaption);
			foreach (SchedulerViewCellContainer container in CellContainers) {
				foreach (SchedulerViewCellBase cell in container.Cells) {
					SchedulerColorSchema schema = cell.ColorSchema ?? View.Control.BaseColorScheme;
					TimeCell timeCell = cell as TimeCell;
					cache.FillRectangle(timeCell == null || timeCell.IsWorkTime ? schema.CellLight : schema.Cell, cell.Bounds);
					cache.DrawRectangle(schema.CellBorderDark, cell.Bounds);
				}
			}
			PaintTimeRuler(cache);
			foreach (SchedulerViewCellContainer container in CellContainers) {
				foreach (AppointmentViewInfo viewInfo in container.AppointmentViewInfos)
					PaintAppointment(cache, viewInfo, appearance.Appointment);
				foreach (MoreButton button in container.MoreButtons)
					PaintMoreButton(cache, button);
			}
		}
		protected virtual void PaintTimeRuler(GraphicsCache cache) {
		}
		protected void PaintHeader(GraphicsCache cache, SchedulerHeader header, AppearanceObject appearance) {
			Color back = appearance.GetBackColor();
			cache.FillRectangle(back.IsEmpty ? SystemColors.Control : back, header.Bounds);
			cache.DrawRectangle(SystemColors.ControlDark, header.Bounds);
			DrawText(cache, header.Caption, appearance, header.Bounds, StringAlignment.Center);
		}
		protected void DrawText(GraphicsCache cache, string text, AppearanceObject appearance, Rectangle bounds, StringAlignment alignment) {
			Color fore = appearance.GetForeColor();
			using (StringFormat format = new StringFormat { Alignment = alignment, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
				cache.DrawString(text, Font, cache.GetSolidBrush(fore.IsEmpty ? SystemColors.ControlText : fore), bounds, format);
		}
		void PaintAppointment(GraphicsCache cache, AppointmentViewInfo viewInfo, AppearanceObject appearance) {
			Color back = appearance.GetBackColor();
			cache.FillRectangle(back.IsEmpty ? Color.White : back, viewInfo.Bounds);
			cache.DrawRectangle(Color.FromArgb(93, 140, 201), viewInfo.Bounds);
			Rectangle textBounds = Rectangle.Inflate(viewInfo.Bounds, -3, -1);
			using (StringFormat format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter })
				cache.DrawString(viewInfo.DisplayText, Font, cache.GetSolidBrush(SystemColors.WindowText), textBounds, format);
		}
		void PaintMoreButton(GraphicsCache cache, MoreButton button) {
			Rectangle r = button.Bounds;
			Point[] arrow = button.IsUp
				? new[] { new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom), new Point(r.Left + r.Width / 2, r.Top) }
				: new[] { new Point(r.Left, r.Top), new Point(r.Right, r.Top), new Point(r.Left + r.Width / 2, r.Bottom) };
			cache.Graphics.FillPolygon(cache.GetSolidBrush(SystemColors.ControlDarkDark), arrow);
		}
		#endregion
	}
	#endregion
	#region DayViewInfo
	/// <summary>
	/// The day view's layout: a time ruler at the left, a header row of resources (grouped by
	/// resource) and of days, an all-day area for appointments of a day or longer, and a column of
	/// time cells per day and resource, starting at the view's top row time. Appointments are placed
	/// by time; overlapping ones share their column side by side. Columns whose appointments lie
	/// outside the visible rows get a more button at the top or bottom.
	/// </summary>
	public class DayViewInfo : SchedulerViewInfoBase {
		public const int TimeRulerWidth = 60;
		public const int MoreButtonSize = 10;
		readonly AppointmentViewInfoCollection allDayAppointmentViewInfos = new AppointmentViewInfoCollection();
		public DayViewInfo(DayView view) : base(view) {
		}
		public new DayView View { get { return (DayView)base.View; } }
		public Rectangle AllDayAreaBounds { get; private set; }
		public Rectangle TimeRulerBounds { get; private set; }
		public int RowHeight { get { return Font.Height + 6; } }
		/// <summary>Appointments of a day or longer, drawn across the all-day area.</summary>
		public AppointmentViewInfoCollection AllDayAppointmentViewInfos { get { return allDayAppointmentViewInfos; } }
		/// <summary>The times of the rows in sight, from the top row time on.</summary>
		public TimeSpan FirstVisibleTime { get; private set; }
		/// <summary>The headers of the days shown.</summary>
		public SchedulerHeaderCollection DayHeaders { get { return DateHeaders; } }
		public TimeSpan LastVisibleTime { get; private set; }
		protected override void CalcLayoutCore(Rectangle bounds) {
			allDayAppointmentViewInfos.Clear();
			List<Resource> resources = View.GetVisibleResources();
			List<TimeInterval> days = View.InnerView.GetVisibleDays();
			int top = bounds.Top;
			int columnsLeft = bounds.Left + TimeRulerWidth;
			int columnCount = Math.Max(1, resources.Count * days.Count);
			int columnsWidth = Math.Max(columnCount, bounds.Right - columnsLeft);
			bool groupByResource = View.Control.InnerControl.GroupType == SchedulerGroupType.Resource && !(resources.Count == 1 && Object.Equals(resources[0].Id, EmptyResourceId.Id));
			if (groupByResource) {
				for (int i = 0; i < resources.Count; i++) {
					SchedulerHeader header = new ResourceHeader(View.InnerView.GetVisibleInterval(), resources[i]);
					header.Bounds = new Rectangle(ColumnLeft(columnsLeft, columnsWidth, columnCount, i * days.Count), top, ColumnLeft(columnsLeft, columnsWidth, columnCount, (i + 1) * days.Count) - ColumnLeft(columnsLeft, columnsWidth, columnCount, i * days.Count), HeaderHeight);
					ResourceHeaders.Add(header);
				}
				top += HeaderHeight;
			}
			for (int r = 0; r < resources.Count; r++) {
				for (int d = 0; d < days.Count; d++) {
					int index = r * days.Count + d;
					int left = ColumnLeft(columnsLeft, columnsWidth, columnCount, index);
					int width = ColumnLeft(columnsLeft, columnsWidth, columnCount, index + 1) - left;
					SchedulerHeader header = new SchedulerHeader(days[d], resources[r], days[d].Start.ToString("dddd, MMMM d", View.Control.Culture));
					header.Bounds = new Rectangle(left, top, width, HeaderHeight);
					DateHeaders.Add(header);
				}
			}
			top += HeaderHeight;
			int allDayHeight = 0;
			AppointmentBaseCollection appointments = View.Control.InnerControl.GetAppointments(View.InnerView.GetVisibleInterval());
			if (View.ShowAllDayArea) {
				allDayHeight = LayoutAllDayArea(appointments, resources, days, columnsLeft, columnsWidth, columnCount, top);
				AllDayAreaBounds = new Rectangle(columnsLeft, top, columnsWidth, allDayHeight);
			}
			top += allDayHeight;
			int rowCount = Math.Max(1, (bounds.Bottom - top) / RowHeight);
			TimeSpan scale = View.TimeScale;
			TimeSpan firstTime = View.TopRowTime;
			int visibleRows = Math.Min(rowCount, (int)Math.Ceiling((View.VisibleTime.End - firstTime).Ticks / (double)scale.Ticks));
			visibleRows = Math.Max(visibleRows, 0);
			FirstVisibleTime = firstTime;
			LastVisibleTime = firstTime + TimeSpan.FromTicks(scale.Ticks * visibleRows);
			if (LastVisibleTime > View.VisibleTime.End)
				LastVisibleTime = View.VisibleTime.End;
			TimeRulerBounds = new Rectangle(bounds.Left, top, TimeRulerWidth, visibleRows * RowHeight);
			for (int r = 0; r < resources.Count; r++) {
				SchedulerColorSchema schema = View.Control.GetResourceColorSchema(r);
				for (int d = 0; d < days.Count; d++) {
					int index = r * days.Count + d;
					int left = ColumnLeft(columnsLeft, columnsWidth, columnCount, index);
					int width = ColumnLeft(columnsLeft, columnsWidth, columnCount, index + 1) - left;
					DayViewColumn column = new DayViewColumn(days[d], resources[r]);
					column.Bounds = new Rectangle(left, top, width, visibleRows * RowHeight);
					for (int i = 0; i < visibleRows; i++) {
						DateTime start = days[d].Start + firstTime + TimeSpan.FromTicks(scale.Ticks * i);
						TimeCell cell = new TimeCell(new TimeInterval(start, scale), resources[r]);
						cell.Bounds = new Rectangle(left, top + i * RowHeight, width, RowHeight);
						cell.ColorSchema = schema;
						cell.IsWorkTime = start.TimeOfDay >= View.WorkTime.Start && start.TimeOfDay < View.WorkTime.End && View.Control.WorkDays.IsWorkDay(start);
						column.Cells.Add(cell);
					}
					LayoutColumnAppointments(column, appointments);
					CellContainers.Add(column);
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
		/// <summary>
		/// Places the column's appointments shorter than a day by time, each overlapping group
		/// splitting the width into as many lanes as it needs at most.
		/// </summary>
		void LayoutColumnAppointments(DayViewColumn column, AppointmentBaseCollection appointments) {
			List<AppointmentViewInfo> viewInfos = CreateAppointmentViewInfos(appointments, column.Interval, column.Resource)
				.Where(x => !IsAllDayAreaAppointment(x))
				.OrderBy(x => x.Interval.Start).ThenByDescending(x => x.Interval.End).ToList();
			DateTime visibleStart = column.Interval.Start + FirstVisibleTime;
			DateTime visibleEnd = column.Interval.Start + LastVisibleTime;
			int lastGroupStart = 0;
			DateTime groupEnd = DateTime.MinValue;
			List<DateTime> laneEnds = new List<DateTime>();
			int[] lanes = new int[viewInfos.Count];
			for (int i = 0; i <= viewInfos.Count; i++) {
				if (i == viewInfos.Count || viewInfos[i].Interval.Start >= groupEnd) {
					PlaceGroup(column, viewInfos, lanes, lastGroupStart, i, laneEnds.Count);
					if (i == viewInfos.Count)
						break;
					lastGroupStart = i;
					laneEnds.Clear();
				}
				AppointmentViewInfo viewInfo = viewInfos[i];
				int lane = laneEnds.FindIndex(end => end <= viewInfo.Interval.Start);
				if (lane < 0) {
					lane = laneEnds.Count;
					laneEnds.Add(viewInfo.Interval.End);
				}
				else
					laneEnds[lane] = viewInfo.Interval.End;
				lanes[i] = lane;
				if (viewInfo.Interval.End > groupEnd)
					groupEnd = viewInfo.Interval.End;
			}
			AppointmentViewInfo above = viewInfos.Where(x => x.Interval.End <= visibleStart).OrderByDescending(x => x.Interval.Start).FirstOrDefault();
			AppointmentViewInfo below = viewInfos.Where(x => x.Interval.Start >= visibleEnd).OrderBy(x => x.Interval.Start).FirstOrDefault();
			Rectangle b = column.Bounds;
			if (above != null)
				column.MoreButtons.Add(new MoreButton(above.Interval, column.Resource, true) { Bounds = new Rectangle(b.Right - MoreButtonSize - 2, b.Top + 2, MoreButtonSize, MoreButtonSize) });
			if (below != null)
				column.MoreButtons.Add(new MoreButton(below.Interval, column.Resource, false) { Bounds = new Rectangle(b.Right - MoreButtonSize - 2, b.Bottom - MoreButtonSize - 2, MoreButtonSize, MoreButtonSize) });
			column.AppointmentViewInfos.AddRange(viewInfos.Where(x => x.Interval.End > visibleStart && x.Interval.Start < visibleEnd));
		}
		void PlaceGroup(DayViewColumn column, List<AppointmentViewInfo> viewInfos, int[] lanes, int from, int to, int laneCount) {
			if (laneCount == 0)
				return;
			Rectangle b = column.Bounds;
			int usable = b.Width - MoreButtonSize - 4;
			for (int i = from; i < to; i++) {
				AppointmentViewInfo viewInfo = viewInfos[i];
				int left = b.Left + usable * lanes[i] / laneCount;
				int right = b.Left + usable * (lanes[i] + 1) / laneCount;
				DateTime start = viewInfo.Interval.Start < column.Interval.Start ? column.Interval.Start : viewInfo.Interval.Start;
				DateTime end = viewInfo.Interval.End > column.Interval.End ? column.Interval.End : viewInfo.Interval.End;
				int top = Math.Max(TimeToY(column, start), b.Top);
				int bottom = Math.Min(TimeToY(column, end), b.Bottom);
				viewInfo.Bounds = new Rectangle(left, top, right - left, Math.Max(bottom - top, RowHeight / 2));
			}
		}
		static bool IsAllDayAreaAppointment(AppointmentViewInfo viewInfo) {
			return viewInfo.Appointment.AllDay || viewInfo.Interval.Duration >= TimeSpan.FromDays(1);
		}
		/// <summary>
		/// Lays appointments of a day or longer across the days they cover, one row each where they
		/// overlap; returns the area's height (one empty row when there are none).
		/// </summary>
		int LayoutAllDayArea(AppointmentBaseCollection appointments, List<Resource> resources, List<TimeInterval> days, int columnsLeft, int columnsWidth, int columnCount, int top) {
			int rows = 1;
			for (int r = 0; r < resources.Count; r++) {
				TimeInterval all = new TimeInterval(days[0].Start, days[days.Count - 1].End);
				List<AppointmentViewInfo> viewInfos = CreateAppointmentViewInfos(appointments, all, resources[r]).Where(IsAllDayAreaAppointment).OrderBy(x => x.Interval.Start).ToList();
				List<DateTime> rowEnds = new List<DateTime>();
				foreach (AppointmentViewInfo viewInfo in viewInfos) {
					int row = rowEnds.FindIndex(end => end <= viewInfo.Interval.Start);
					if (row < 0) {
						row = rowEnds.Count;
						rowEnds.Add(viewInfo.Interval.End);
					}
					else
						rowEnds[row] = viewInfo.Interval.End;
					int first = days.FindIndex(d => d.End > viewInfo.Interval.Start);
					int last = days.FindLastIndex(d => d.Start < viewInfo.Interval.End);
					int left = ColumnLeft(columnsLeft, columnsWidth, columnCount, r * days.Count + Math.Max(first, 0));
					int right = ColumnLeft(columnsLeft, columnsWidth, columnCount, r * days.Count + Math.Max(last, 0) + 1);
					viewInfo.Bounds = new Rectangle(left + 2, top + 2 + row * RowHeight, right - left - 4, RowHeight - 2);
					allDayAppointmentViewInfos.Add(viewInfo);
				}
				rows = Math.Max(rows, rowEnds.Count + 1);
			}
			return rows * RowHeight;
		}
		protected override IEnumerable<SelectableIntervalViewInfo> GetAppointmentLayerItems() {
			return base.GetAppointmentLayerItems().Concat(AllDayAppointmentViewInfos);
		}
		public override void Paint(GraphicsCache cache) {
			base.Paint(cache);
			AppearanceObject appointment = View.Appearance.Appointment;
			Color back = appointment.GetBackColor();
			foreach (AppointmentViewInfo viewInfo in AllDayAppointmentViewInfos) {
				cache.FillRectangle(back.IsEmpty ? Color.White : back, viewInfo.Bounds);
				cache.DrawRectangle(Color.FromArgb(93, 140, 201), viewInfo.Bounds);
				DrawText(cache, viewInfo.DisplayText, appointment, viewInfo.Bounds, StringAlignment.Near);
			}
		}
		protected override void PaintTimeRuler(GraphicsCache cache) {
			cache.FillRectangle(SystemColors.Control, TimeRulerBounds);
			int rows = TimeRulerBounds.Height / RowHeight;
			for (int i = 0; i < rows; i++) {
				TimeSpan time = FirstVisibleTime + TimeSpan.FromTicks(View.TimeScale.Ticks * i);
				Rectangle row = new Rectangle(TimeRulerBounds.Left, TimeRulerBounds.Top + i * RowHeight, TimeRulerWidth - 4, RowHeight);
				if (time.Minutes == 0 || View.TimeScale >= TimeSpan.FromHours(1))
					DrawText(cache, DateTime.Today.Add(time).ToString("t", View.Control.Culture), View.Appearance.HeaderCaption, row, StringAlignment.Far);
				cache.DrawLine(cache.GetPen(SystemColors.ControlDark), new Point(row.Right - 12, row.Top), new Point(row.Right + 4, row.Top));
			}
		}
	}
	#endregion
}
