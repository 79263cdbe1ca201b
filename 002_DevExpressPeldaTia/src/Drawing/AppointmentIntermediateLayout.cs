using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Internal;

namespace DevExpress.PeldaTia {
	#region IVisuallyContinuousCellsInfoCore
	/// <summary>A run of cells of one resource that an appointment may lie across, addressed by index.</summary>
	public interface IVisuallyContinuousCellsInfoCore {
		Resource Resource { get; }
		int Count { get; }
		TimeInterval Interval { get; }
		TimeInterval GetIntervalByIndex(int index);
	}
	#endregion
	#region IAppointmentIntermediateLayoutViewInfo
	/// <summary>An appointment on its way through layout: the cells it covers and the line it takes.</summary>
	public interface IAppointmentIntermediateLayoutViewInfo {
		Appointment Appointment { get; }
		int FirstCellIndex { get; }
		int LastCellIndex { get; }
		int FirstIndexPosition { get; }
		int LastIndexPosition { get; }
	}
	#endregion
	#region IAppointmentIntermediateViewInfoCoreCollection
	public interface IAppointmentIntermediateViewInfoCoreCollection {
		int Count { get; }
		AppointmentIntermediateViewInfoCore this[int index] { get; }
		int Add(AppointmentIntermediateViewInfoCore value);
		bool Remove(AppointmentIntermediateViewInfoCore value);
		void Sort(AppointmentBaseComparer aptComparer);
	}
	#endregion
	#region IAppointmentIntermediateLayoutViewInfoCoreCollection
	public interface IAppointmentIntermediateLayoutViewInfoCoreCollection {
		int Count { get; }
		IAppointmentIntermediateLayoutViewInfo this[int index] { get; }
	}
	#endregion
	#region AppointmentIntermediateViewInfoCore
	/// <summary>
	/// An appointment's box before it gets bounds: the client interval of the appointment, the part
	/// of it the box shows (Interval) and where that part starts and ends within its first and last
	/// cells (as fractions of a cell, the end one counted back from the last cell's end), the line
	/// it takes (FirstIndexPosition..LastIndexPosition, of MaxIndexInGroup + 1 lines in its group of
	/// overlapping appointments), and whether the appointment starts and ends within the box.
	/// </summary>
	public class AppointmentIntermediateViewInfoCore : IAppointmentIntermediateLayoutViewInfo {
		readonly TimeInterval interval;
		public AppointmentIntermediateViewInfoCore(IAppointmentView viewInfo) {
			ViewInfo = viewInfo;
			interval = viewInfo != null ? viewInfo.Interval.Clone() : TimeInterval.Empty;
			CellIndexes = new AppointmentCellIndexes(0, 0);
		}
		public IAppointmentView ViewInfo { get; protected internal set; }
		public Appointment Appointment { get { return ViewInfo.Appointment; } }
		/// <summary>The appointment's whole interval, in client time.</summary>
		public TimeInterval AppointmentInterval { get { return ViewInfo.Interval; } }
		/// <summary>The part of the appointment the box shows; its Start and End are set in place.</summary>
		public TimeInterval Interval { get { return interval; } }
		public AppointmentCellIndexes CellIndexes { get; set; }
		public int FirstCellIndex { get { return CellIndexes.FirstCellIndex; } }
		public int LastCellIndex { get { return CellIndexes.LastCellIndex; } }
		public int FirstIndexPosition { get; set; }
		public int LastIndexPosition { get; set; }
		public int MaxIndexInGroup { get; set; }
		public float StartRelativeOffset { get; set; }
		public float EndRelativeOffset { get; set; }
		public bool HasStartBorder { get; set; }
		public bool HasEndBorder { get; set; }
	}
	#endregion
	#region AppointmentIntermediateViewInfoCoreComparer
	/// <summary>Orders intermediate view infos as the given appointment comparer orders their appointments.</summary>
	public class AppointmentIntermediateViewInfoCoreComparer<T> : IComparer<T> where T : AppointmentIntermediateViewInfoCore {
		readonly AppointmentBaseComparer aptComparer;
		public AppointmentIntermediateViewInfoCoreComparer(AppointmentBaseComparer aptComparer) {
			this.aptComparer = aptComparer;
		}
		public int Compare(T x, T y) {
			return aptComparer.Compare(x.Appointment, y.Appointment);
		}
	}
	#endregion
	#region AppointmentIntermediateLayoutCalculatorCore
	/// <summary>Makes the intermediate view info of each appointment a run of cells shows.</summary>
	public abstract class AppointmentIntermediateLayoutCalculatorCore {
		protected AppointmentIntermediateLayoutCalculatorCore(TimeZoneHelper timeZoneHelper) {
			TimeZoneHelper = timeZoneHelper;
		}
		public TimeZoneHelper TimeZoneHelper { get; private set; }
		protected internal abstract AppointmentIntermediateViewInfoCore CreateAppointmentIntermediateViewInfo(Appointment apt, IVisuallyContinuousCellsInfoCore cellsInfo);
	}
	#endregion
	#region HorizontalAppointmentIntermediateLayoutCalculator
	/// <summary>The intermediate layout of appointments laid across a row of cells of the given scale.</summary>
	public class HorizontalAppointmentIntermediateLayoutCalculator : AppointmentIntermediateLayoutCalculatorCore {
		public HorizontalAppointmentIntermediateLayoutCalculator(TimeScale scale, AppointmentSnapToCellsMode appointmentsSnapToCells, TimeZoneHelper timeZoneHelper, bool highlightLongAppointments)
			: base(timeZoneHelper) {
			Scale = scale;
			AppointmentsSnapToCells = appointmentsSnapToCells;
			HighlightLongAppointments = highlightLongAppointments;
		}
		public TimeScale Scale { get; private set; }
		public AppointmentSnapToCellsMode AppointmentsSnapToCells { get; private set; }
		public bool HighlightLongAppointments { get; private set; }
		protected internal override AppointmentIntermediateViewInfoCore CreateAppointmentIntermediateViewInfo(Appointment apt, IVisuallyContinuousCellsInfoCore cellsInfo) {
			HorizontalAppointmentViewInfo viewInfo = new HorizontalAppointmentViewInfo(apt, TimeZoneHelper) { HighlightLongAppointments = HighlightLongAppointments };
			viewInfo.Resource = cellsInfo.Resource;
			return new AppointmentIntermediateViewInfo(viewInfo, (IVisuallyContinuousCellsInfo)cellsInfo);
		}
	}
	#endregion
	#region VisuallyContinuousCellsInfo
	/// <summary>
	/// A run of a container's cells, as one strip appointments are laid across: a week's day cells
	/// (or the days of a week between the cells whose content is hidden), a timeline row.
	/// Appointments are asked for cell by cell (IntervalResources).
	/// </summary>
	public class VisuallyContinuousCellsInfo : IVisuallyContinuousCellsInfo {
		readonly SchedulerViewCellContainer container;
		readonly SchedulerViewCellBaseCollection cells;
		readonly TimeInterval interval;
		readonly MoreButton[] moreButtons;
		readonly List<IntervalResource> intervalResources;
		/// <summary>All the container's cells, over the container's interval.</summary>
		public VisuallyContinuousCellsInfo(SchedulerViewCellContainer container) : this(container.Cells, container, container.Interval) {
		}
		/// <summary>The given cells of the container, over the interval from the first one's start to the last one's end.</summary>
		public VisuallyContinuousCellsInfo(SchedulerViewCellBaseCollection cells, SchedulerViewCellContainer container)
			: this(cells, container, new TimeInterval(cells[0].Interval.Start, cells[cells.Count - 1].Interval.End)) {
		}
		VisuallyContinuousCellsInfo(SchedulerViewCellBaseCollection cells, SchedulerViewCellContainer container, TimeInterval interval) {
			this.container = container;
			this.cells = cells;
			this.interval = interval;
			moreButtons = new MoreButton[cells.Count];
			intervalResources = cells.Select(c => new IntervalResource(c.Interval, container.Resource)).ToList();
		}
		public Resource Resource { get { return container.Resource; } }
		public int Count { get { return cells.Count; } }
		public TimeInterval Interval { get { return interval; } }
		public SchedulerViewCellContainer ScrollContainer { get { return container; } }
		/// <summary>The more button of each cell, or null where the cell has none.</summary>
		public MoreButton[] MoreButtons { get { return moreButtons; } }
		public SchedulerViewCellBaseCollection VisibleCells { get { return cells; } }
		public int FirstVisibleCellIndex { get { return 0; } }
		public int LastVisibleCellIndex { get { return Count - 1; } }
		public Rectangle FirstVisibleCellDisplayBounds { get { return cells[FirstVisibleCellIndex].Bounds; } }
		public Rectangle LastVisibleCellDisplayBounds { get { return cells[LastVisibleCellIndex].Bounds; } }
		public List<IntervalResource> IntervalResources { get { return intervalResources; } }
		public TimeInterval GetIntervalByIndex(int index) {
			return cells[index].Interval;
		}
		/// <summary>Where a cell's appointments go: below a week cell's date strip, the whole cell otherwise.</summary>
		public Rectangle GetContentBounds(int index) {
			SingleWeekCellBase cell = cells[index] as SingleWeekCellBase;
			return cell != null ? cell.ContentBounds : cells[index].Bounds;
		}
		public Rectangle GetTotalBounds() {
			return Rectangle.Union(FirstVisibleCellDisplayBounds, LastVisibleCellDisplayBounds);
		}
		/// <summary>
		/// The first cell, from minFirstCellIndex on, that ends after the start (or starts at a
		/// zero-length start), and the last that starts before the end; a time in no cell (hidden
		/// by the scale) falls to the next cell.
		/// </summary>
		public AppointmentCellIndexes CalculateCellIndexes(DateTime startDate, DateTime endDate, int minFirstCellIndex) {
			int first = Math.Max(0, minFirstCellIndex);
			while (first < Count - 1 && GetIntervalByIndex(first).End <= startDate && !(startDate == endDate && GetIntervalByIndex(first).Start == startDate))
				first++;
			int last = first;
			while (last < Count - 1 && GetIntervalByIndex(last + 1).Start < endDate)
				last++;
			return new AppointmentCellIndexes(first, last);
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region HorizontalAppointmentViewInfo
	/// <summary>An appointment box laid across a row of cells; a side without a border shows the appointment goes on past it.</summary>
	public class HorizontalAppointmentViewInfo : AppointmentViewInfo {
		public HorizontalAppointmentViewInfo(Appointment appointment, TimeZoneHelper timeZoneHelper) : base(appointment, timeZoneHelper) {
			HasLeftBorder = true;
			HasRightBorder = true;
		}
		/// <summary>Whether the appointment starts and ends on the same day.</summary>
		protected internal virtual bool SameDay { get { return Interval.SameDay; } }
	}
	#endregion
}
namespace DevExpress.PeldaTia.Drawing {
	#region CellRunAppointmentLayout
	/// <summary>
	/// Lays a container's appointments across its run of cells (a week, a timeline row) through the
	/// month view's intermediate calculator: each takes the first line free over the cells it
	/// covers, and one covering at most two cells fills them (Auto snapping), a longer one starts and
	/// ends where its times fall within its first and last cells. An appointment that finds no line
	/// is left out, and each cell it would have used gets a more button to the first such one.
	/// Each box shown gets its content (colours, status strip, text) from the view info's content
	/// calculator.
	/// </summary>
	internal static class CellRunAppointmentLayout {
		public const int MoreButtonSize = 10;
		/// <summary>The line height kept at least min and at most max, where these are above 0.</summary>
		public static int LimitLineHeight(int height, int min, int max) {
			if (min > 0)
				height = Math.Max(height, min);
			if (max > 0)
				height = Math.Min(height, max);
			return height;
		}
		public static void Layout(SchedulerViewInfoBase viewInfo, SchedulerViewCellContainer container, AppointmentBaseCollection appointments, TimeScale scale, int lineHeight) {
			Layout(viewInfo, new VisuallyContinuousCellsInfo(container), appointments, scale, lineHeight);
		}
		/// <summary>Lays the appointments across one run of its container's cells; the boxes and more buttons go to the container.</summary>
		public static void Layout(SchedulerViewInfoBase viewInfo, VisuallyContinuousCellsInfo cellsInfo, AppointmentBaseCollection appointments, TimeScale scale, int lineHeight) {
			SchedulerViewCellContainer container = cellsInfo.ScrollContainer;
			int lineCount = Math.Max(0, (cellsInfo.GetContentBounds(0).Height - 2) / lineHeight);
			HorizontalAppointmentIntermediateLayoutCalculator intermediateCalculator = new HorizontalAppointmentIntermediateLayoutCalculator(scale, AppointmentSnapToCellsMode.Auto, viewInfo.TimeZoneHelper, false);
			MonthViewIntermediateViewInfosCalculator calculator = new MonthViewIntermediateViewInfosCalculator(AppointmentSnapToCellsMode.Auto, 0, 0, intermediateCalculator, System.Threading.CancellationToken.None);
			AppointmentIntermediateViewInfoCollection result = new AppointmentIntermediateViewInfoCollection(cellsInfo.Resource, cellsInfo.Interval);
			List<AppointmentViewInfo> shown = new List<AppointmentViewInfo>();
			calculator.CalculateAppointmentIntermediateViewInfos(res => {
				AppointmentBaseCollection own = new AppointmentBaseCollection();
				foreach (AppointmentViewInfo item in viewInfo.CreateAppointmentViewInfos(appointments, res.Interval, res.Resource)) {
					own.Add(item.Appointment);
					if (!shown.Any(x => x.Appointment == item.Appointment))
						shown.Add(item);
				}
				own.Sort(new WeekViewAppointmentComparer());
				return own;
			}, cellsInfo, result, lineCount - 1, true);
			AppointmentContentLayoutCalculator contentCalculator = viewInfo.CreateAppointmentContentLayoutCalculator();
			viewInfo.View.Control.SubscribeAppointmentContentLayoutCalculatorEvents(contentCalculator);
			foreach (AppointmentIntermediateViewInfo info in result) {
				Rectangle first = cellsInfo.GetContentBounds(info.FirstCellIndex), last = cellsInfo.GetContentBounds(info.LastCellIndex);
				int left = first.Left + (int)Math.Round(first.Width * info.StartRelativeOffset);
				int right = last.Right - (int)Math.Round(last.Width * info.EndRelativeOffset);
				int top = first.Top + 1 + info.FirstIndexPosition * lineHeight;
				HorizontalAppointmentViewInfo box = (HorizontalAppointmentViewInfo)info.ViewInfo;
				box.Bounds = Rectangle.FromLTRB(left + 2, top, Math.Max(right - 2, left + 4), top + lineHeight - 2);
				box.HasTopBorder = box.HasBottomBorder = true;
				box.HasLeftBorder = info.HasStartBorder;
				box.HasRightBorder = info.HasEndBorder;
				box.ScrollContainer = container;
				contentCalculator.CalculatePreliminaryContentLayout(viewInfo.LayoutCache, box);
				contentCalculator.CalculateFinalContentLayout(viewInfo.LayoutCache, box);
				container.AppointmentViewInfos.Add(box);
			}
			viewInfo.View.Control.UnsubscribeAppointmentContentLayoutCalculatorEvents(contentCalculator);
			List<AppointmentViewInfo> hidden = shown.Where(x => !result.Any(r => r.Appointment == x.Appointment)).OrderBy(x => x.Interval.Start).ToList();
			for (int i = 0; i < cellsInfo.Count; i++) {
				if (calculator.MaxIndexPositionByCells[i] < lineCount)
					continue;
				TimeInterval cellInterval = cellsInfo.GetIntervalByIndex(i);
				AppointmentViewInfo firstHidden = hidden.FirstOrDefault(x => x.Interval.IntersectsWithExcludingBounds(cellInterval) || x.Interval.Start == cellInterval.Start);
				if (firstHidden == null)
					continue;
				Rectangle cell = cellsInfo.VisibleCells[i].Bounds;
				MoreButton button = new MoreButton(firstHidden.Interval, container.Resource, false) { Bounds = new Rectangle(cell.Right - MoreButtonSize - 2, cell.Bottom - MoreButtonSize - 2, MoreButtonSize, MoreButtonSize) };
				cellsInfo.MoreButtons[i] = button;
			}
			for (int i = 0; i < cellsInfo.MoreButtons.Length; i++)
				if (cellsInfo.MoreButtons[i] == null)
					cellsInfo.MoreButtons[i] = MoreButton.Empty;
			container.MoreButtons[new TimeIntervalWrapper(cellsInfo.Interval)] = cellsInfo.MoreButtons;
		}
	}
	#endregion
}
