using System;
using System.Drawing;
using DevExpress.PeldaTia.Drawing.Internal;
namespace DevExpress.PeldaTia.Drawing {
	#region TimelineBase
	/// <summary>
	/// One row of a timeline: the base-scale cells of a resource (or of a category's selected
	/// resource) and the appointments laid across them. Which cells are work time its work time
	/// calculator says, by the work days of the view info that made it.
	/// </summary>
	public abstract class TimelineBase : SchedulerViewCellContainer {
		ISupportTimeline timelineSupport;
		protected TimelineBase(ISupportTimeline timelineSupport, Resource resource, TimeInterval interval, SchedulerColorSchema colorSchema)
			: base(interval, resource) {
			this.timelineSupport = timelineSupport;
			ColorSchema = colorSchema;
		}
		public ISupportTimeline TimelineSupport { get { return timelineSupport; } }
		public WorkDaysCollection WorkDays { get { return timelineSupport.WorkDays; } }
		/// <summary>Binds a row kept from an earlier layout to the view info laying it out now.</summary>
		internal void SetViewInfo(ISupportTimeline timelineSupport) {
			this.timelineSupport = timelineSupport;
		}
		/// <summary>Whether the row's appointments are laid out for its present bounds.</summary>
		public bool IsCalculated { get; set; }
		/// <summary>The interval the row showed when its appointments were last laid out, if it was kept from that layout.</summary>
		public TimeInterval PrevInterval { get; set; }
		protected internal abstract TimelineWorkTimeCalculatorBase CreateWorkTimeCalculator();
		/// <summary>Adds a cell of the row's resource for each interval, shaded as work time where the work time calculator says so.</summary>
		public void CreateCells(TimeIntervalCollection intervals) {
			TimelineWorkTimeCalculatorBase calculator = CreateWorkTimeCalculator();
			foreach (TimeInterval interval in intervals) {
				TimeCell cell = new TimeCell(interval, Resource) { ColorSchema = ColorSchema, IsWorkTime = calculator.IsWorkTime(interval) };
				Cells.Add(cell);
			}
			// The row's appointments are asked for over each run of cells that follow one another
			// without a gap: time the scale passes over (a weekend on a work-day scale) shows none.
			if (Cells.Count == 0)
				return;
			System.Collections.Generic.List<IntervalObject> runs = IntervalResources;
			runs.Clear();
			DateTime runStart = Cells[0].Interval.Start;
			for (int i = 0; i < Cells.Count; i++) {
				if (i + 1 < Cells.Count && Cells[i + 1].Interval.Start == Cells[i].Interval.End)
					continue;
				TimeInterval run = new TimeInterval(runStart, Cells[i].Interval.End);
				runs.Add(ResourceCategory != null ? new DevExpress.PeldaTia.Internal.IntervalCategory(run, ResourceCategory) : new DevExpress.PeldaTia.Internal.IntervalResource(run, Resource));
				if (i + 1 < Cells.Count)
					runStart = Cells[i + 1].Interval.Start;
			}
		}
	}
	#endregion
	#region TimelineWorkTimeCalculatorBase
	/// <summary>Tells which cells of a timeline are work time.</summary>
	public abstract class TimelineWorkTimeCalculatorBase {
		protected TimelineWorkTimeCalculatorBase(WorkDaysCollection workDays) {
			WorkDays = workDays;
		}
		public WorkDaysCollection WorkDays { get; private set; }
		public abstract bool IsWorkTime(TimeInterval interval);
	}
	#endregion
	#region TimelineWorkTimeCalculator
	/// <summary>
	/// A cell of a day or longer is work time on a work day; a shorter one when it also starts
	/// within the view's work time.
	/// </summary>
	public class TimelineWorkTimeCalculator : TimelineWorkTimeCalculatorBase {
		readonly InnerTimelineView innerView;
		public TimelineWorkTimeCalculator(InnerTimelineView innerView, WorkDaysCollection workDays) : base(workDays) {
			this.innerView = innerView;
		}
		public override bool IsWorkTime(TimeInterval interval) {
			if (!WorkDays.IsWorkDay(interval.Start))
				return false;
			if (interval.Duration >= TimeSpan.FromDays(1))
				return true;
			TimeSpan time = interval.Start.TimeOfDay;
			return time >= innerView.WorkTime.Start && time < innerView.WorkTime.End;
		}
	}
	#endregion
}
